/*
 * Keeps only the most recent usage events in a fixed-size ring, overwriting the oldest once the
 * ring is full. Record writes at tail and, when full, advances head past the overwritten entry.
 * The nested Enumerator walks count slots from head, wrapping modulo the capacity, so events come
 * out oldest first. ClearEvents resets head and count without erasing the array, and two virtual
 * hooks let subclasses react when the ring fills or is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
    public class CircularBufferApplicationUsageMonitor : ApplicationUsageMonitorBase
    {
        #region Buffer Enumeration
        private class Enumerator : IEnumerator<IApplicationUsageEvent>
        {
            private CircularBufferApplicationUsageMonitor monitor;
            /// <summary>
            /// start and count are copied at creation, but slots are read from the live buffer, so
            /// events recorded during enumeration can replace entries not yet returned.
            /// </summary>
            private int start;
            private int count;
            private int returned;

            public Enumerator(CircularBufferApplicationUsageMonitor monitor)
            {
                this.monitor = monitor;
                start = monitor.head;
                count = monitor.count;
                returned = 0;
            }

            #region IEnumerator
            public IApplicationUsageEvent Current
            {
                get
                {
                    EnsureNotDisposed();

                    // MoveNext has already incremented returned, hence the minus one. For example,
                    // with capacity 3 and head 1, returned values 1, 2 and 3 read slots 1, 2 and
                    // 0.
                    int current = (start + returned - 1) % monitor.buffer.Length;
                    return monitor.buffer[current];
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            private void EnsureNotDisposed()
            {
                if (monitor == null)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
            }

            /// <summary>
            /// Stops at the copied count before checking disposal, so an exhausted or empty
            /// enumerator returns false even after Dispose.
            /// </summary>
            public bool MoveNext()
            {
                if (count == 0 || returned >= count)
                {
                    return false;
                }

                EnsureNotDisposed();

                returned++;

                return true;
            }

            public void Reset()
            {
                returned = 0;
            }

            public void Dispose()
            {
                monitor = null;
            }
            #endregion
        }
        #endregion

        private IApplicationUsageEvent[] buffer;
        private int tail;
        private int head;
        private int count;

        public CircularBufferApplicationUsageMonitor(int capacity)
            : base()
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException("capacity", capacity, "Monitor capacity must be greater than zero");
            }

            this.buffer = new IApplicationUsageEvent[capacity];
            this.tail = this.head = this.count = 0;
        }

        #region Events
        protected virtual void OnBufferFull()
        {
        }

        protected virtual void OnBufferCleared()
        {
        }
        #endregion

        #region IApplicationUsageMonitor
        protected override void Record(IApplicationUsageEvent usageEvent)
        {
            // With capacity 3, three records leave count at 3, wrap tail to 0 and fire
            // OnBufferFull. A fourth record overwrites slot 0, sets tail to 1 and moves head to 1,
            // dropping the oldest event.
            this.buffer[tail] = usageEvent;
            tail = (tail + 1) % this.buffer.Length;
            if (count < this.buffer.Length)
            {
                ++count;
                // Fires only when count first reaches capacity, not on later overwrites; it can
                // fire again after ClearEvents.
                if (count == this.buffer.Length)
                {
                    OnBufferFull();
                }
            }
            else
            {
                head = (head + 1) % this.buffer.Length;
            }
        }

        protected override void ClearEvents()
        {
            // Old references stay in the array until overwritten. Moving head to tail makes the
            // next Record start a fresh sequence at the current write position.
            this.head = this.tail;
            this.count = 0;
            OnBufferCleared();
        }

        protected override IEnumerator<IApplicationUsageEvent> GetEnumerator()
        {
            return new Enumerator(this);
        }
        #endregion
    }
}
