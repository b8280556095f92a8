/*
 * Records usage events and clears them; the monitor is itself enumerable over its events.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
    public interface IApplicationUsageMonitor : IEnumerable<IApplicationUsageEvent>
    {
        void RecordEvent(IApplicationUsageEvent usageEvent);

        void ClearEvents();
    }
}
