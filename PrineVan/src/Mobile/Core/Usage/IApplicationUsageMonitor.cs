using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
	/// <summary>
	/// Describes a basic monitor for recording usage.  It also offers
	/// enumeration capabilities for the interface.
	/// </summary>
	public interface IApplicationUsageMonitor : IEnumerable<IApplicationUsageEvent>
	{
		/// <summary>
		/// Null events are ignored by ApplicationUsageMonitorBase before any filtering.
		/// </summary>
		void RecordEvent(IApplicationUsageEvent usageEvent);

		/// <summary>
		/// Removes every recorded event held by the monitor.
		/// </summary>
		void ClearEvents();
	}
}
