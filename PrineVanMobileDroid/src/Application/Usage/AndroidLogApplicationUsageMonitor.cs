namespace PrineVan.Mobile.Droid.Application.Usage
{
	using System.Collections;
	using System.Collections.Generic;
	using global::Android.Util;
	using PrineVan.Mobile.Core.Usage;

	/// <summary>Monitors the application and records the Log Usage events for debugging.</summary>
	public class AndroidLogApplicationUsageMonitor : IApplicationUsageMonitor
	{
		/// <summary>Holds the raw application events.</summary>
		private IApplicationUsageMonitor monitor;

		private const string TAG = "PrineVan";

		/// <summary>Initializes a new instance of the <see cref="AndroidLogApplicationUsageMonitor"/> class.</summary>
		public AndroidLogApplicationUsageMonitor()
		{
			// Only Warning-level and higher events are kept in memory. All non-null events still
			// go to the device log.
			this.monitor = new FilteredApplicationUsageMonitor(new ListApplicationUsageMonitor(), (f) => f.EventType >= ApplicationUsageEventType.Warning);
		}

		/// <summary>Handles application usage events.</summary>
		/// <param name="usageEvent">The event.</param>
		void IApplicationUsageMonitor.RecordEvent(IApplicationUsageEvent usageEvent)
		{
			if (usageEvent != null)
			{
				// The context sits between name and description only when it is present. For
				// example, "Sync Failed" with context "p1" and description "timeout" gives "Sync
				// Failed p1 timeout".
				string message = usageEvent.Name + " " + (string.IsNullOrEmpty(usageEvent.Context) ? usageEvent.Description :
					(usageEvent.Context + " " + usageEvent.Description));
				
				LogPriority priority = AndroidLogApplicationUsageMonitor.GetLogPriority(usageEvent.EventType);
				// IsLoggable is checked with the mapped priority, so the device's log level for
				// the PrineVan tag decides what is written.
				if (Log.IsLoggable(TAG, priority))
				{
					switch (priority)
					{
						case LogPriority.Error:
							Log.Error(TAG, message);
							break;
						case LogPriority.Warn:
							Log.Warn(TAG, message);
							break;
						case LogPriority.Info:
							Log.Info(TAG, message);
							break;

						default:
							Log.Debug(TAG, message);
							break;
					}
				}

				// Events are forwarded even when the device log skips them, so stored events do
				// not depend on the log level.
				this.monitor.RecordEvent(usageEvent);
			}
		}

		/// <summary>Clears all of the current application events.</summary>
		void IApplicationUsageMonitor.ClearEvents()
		{
			// Pass it through.
			this.monitor.ClearEvents();
		}

		/// <summary>Returns an enumerator that iterates through a collection.</summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumeration shows only the filtered events that were kept, not every event that was
			// logged.
			return this.monitor.GetEnumerator();
		}

		/// <summary>Returns an enumerator that iterates through the collection.</summary>
		/// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
		IEnumerator<IApplicationUsageEvent> IEnumerable<IApplicationUsageEvent>.GetEnumerator()
		{
			return this.monitor.GetEnumerator();
		}

		/// <summary>Gets the log priority of the application usage event type.</summary>
		/// <param name="eventType">The type of the event.</param>
		private static LogPriority GetLogPriority(ApplicationUsageEventType eventType)
		{
			switch (eventType)
			{
				case ApplicationUsageEventType.Warning:
					return LogPriority.Warn;
				case ApplicationUsageEventType.Information:
					return LogPriority.Info;
				case ApplicationUsageEventType.Error:
					return LogPriority.Error;
				// Any event type outside the three listed falls back to Debug priority.
				default:
					return LogPriority.Debug;
			}
		}
	}
}
