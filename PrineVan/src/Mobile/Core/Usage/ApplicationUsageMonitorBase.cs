using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Core.Usage
{
	/// <summary>
	/// Base implementation for recording and enumerating application
	/// usage events.  Implements a simple lock to keep all events
	/// synchronized when accessed from multiple threads.
	/// </summary>
	public abstract class ApplicationUsageMonitorBase : IApplicationUsageMonitor
	{
		/// <summary>
		/// Guards Record, ClearEvents and GetEnumerator so derived classes never run them
		/// concurrently through the interface.
		/// </summary>
		private object syncObject;

		/// <summary>
		/// Creates the monitor.
		/// </summary>
		public ApplicationUsageMonitorBase()
			: base()
		{
			syncObject = new object();
		}

		/// <summary>
		/// Implementation of <see cref="IApplicationUsageMonitor.RecordEvent(IApplicationUsageEvent)"/>
		/// that checks if the event should be recorded and
		/// calls <see cref="ApplicationUsageMonitorBase.Record(IApplicationUsageEvent)"/> to perform
		/// recording.
		/// </summary>
		/// <param name="usageEvent"></param>
		void IApplicationUsageMonitor.RecordEvent(IApplicationUsageEvent usageEvent)
		{
			// ShouldRecord runs outside the lock, so overrides must not depend on state that
			// Record changes.
			if ((usageEvent != null) && ShouldRecord(usageEvent))
			{
				lock (this.syncObject)
				{
					Record(usageEvent);
				}
			}
		}

		/// <summary>
		/// Determines if a resulting event should be recorded.
		/// </summary>
		/// <param name="usageEvent">The event to check if it should be recorded.</param>
		protected virtual bool ShouldRecord(IApplicationUsageEvent usageEvent)
		{
			// Records every non-null event unless a derived class filters them.
			return true;
		}

		/// <summary>
		/// Implemented by derived classes to record the event.
		/// </summary>
		/// <param name="usageEvent"></param>
		protected abstract void Record(IApplicationUsageEvent usageEvent);

		/// <summary>
		/// Implemented by derived classes to clear the recorded events.
		/// </summary>
		protected abstract void ClearEvents();

		/// <summary>
		/// Implements <see cref="IApplicationUsageMonitor.ClearEvents"/>
		/// </summary>
		void IApplicationUsageMonitor.ClearEvents()
		{
			lock (this.syncObject)
			{
				ClearEvents();
			}
		}

		/// <summary>
		/// Implements <see cref="IEnumerable.GetEnumerator()"/>
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumeratorInternal();
		}

		/// <summary>
		/// Implements <see cref="IEnumerable{IApplicationUsageEvent}.GetEnumerator()"/>
		/// </summary>
		/// <returns></returns>
		IEnumerator<IApplicationUsageEvent> IEnumerable<IApplicationUsageEvent>.GetEnumerator()
		{
			return GetEnumeratorInternal();
		}

		private IEnumerator<IApplicationUsageEvent> GetEnumeratorInternal()
		{
			// The lock only covers creating the enumerator; iterating it afterwards happens
			// without the lock.
			lock (this.syncObject)
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Implemented by derived classes to get an enumerator.
		/// </summary>
		/// <returns></returns>
		protected abstract IEnumerator<IApplicationUsageEvent> GetEnumerator();
	}
}
