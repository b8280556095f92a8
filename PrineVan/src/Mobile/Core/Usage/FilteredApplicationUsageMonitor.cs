/*
 * Wraps another usage monitor and passes on only the events that the supplied predicate accepts,
 * dropping null events before the predicate sees them. Clearing and enumeration go straight to the
 * wrapped monitor, so enumeration also returns events recorded into it by other callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
    public class FilteredApplicationUsageMonitor : IApplicationUsageMonitor
    {
        private IApplicationUsageMonitor monitor;
        private Func<IApplicationUsageEvent, bool> expression;

        public FilteredApplicationUsageMonitor(IApplicationUsageMonitor usageMonitor, Func<IApplicationUsageEvent, bool> eventFilter)
        {
            if (usageMonitor == null)
            {
                throw new ArgumentNullException("usageMonitor");
            }

            if (eventFilter == null)
            {
                throw new ArgumentNullException("eventFilter");
            }

            this.monitor = usageMonitor;
            this.expression = eventFilter;
        }

        #region Filter Evaluation
        /// <summary>
        /// Virtual, so a subclass can change the rule. The default invokes the constructor's
        /// predicate, and any exception it throws propagates out of RecordEvent.
        /// </summary>
        protected virtual bool ShouldRecord(IApplicationUsageEvent usageEvent)
        {
            return expression(usageEvent);
        }
        #endregion

        #region IApplicationUsageMonitor
        /// <summary>
        /// Members are implemented explicitly, so they are reachable only through the interface
        /// types.
        /// </summary>
        void IApplicationUsageMonitor.RecordEvent(IApplicationUsageEvent usageEvent)
        {
            if (usageEvent != null && ShouldRecord(usageEvent))
            {
                monitor.RecordEvent(usageEvent);
            }
        }

        void IApplicationUsageMonitor.ClearEvents()
        {
            monitor.ClearEvents();
        }
        #endregion

        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return monitor.GetEnumerator();
        }

        IEnumerator<IApplicationUsageEvent> IEnumerable<IApplicationUsageEvent>.GetEnumerator()
        {
            return monitor.GetEnumerator();
        }
        #endregion
    }
}
