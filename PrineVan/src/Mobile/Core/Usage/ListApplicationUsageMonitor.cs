/*
 * Keeps every recorded usage event, in recording order, in an unbounded in-memory list.
 */
using System.Collections;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
    public class ListApplicationUsageMonitor : ApplicationUsageMonitorBase
    {
        private List<IApplicationUsageEvent> events;

        public ListApplicationUsageMonitor()
            : base()
        {
            this.events = new List<IApplicationUsageEvent>();
        }

        #region IApplicationUsageMonitor
        protected override void Record(IApplicationUsageEvent usageEvent)
        {
            events.Add(usageEvent);
        }

        protected override void ClearEvents()
        {
            // A new list replaces the old one instead of clearing it, so an enumerator obtained
            // earlier keeps walking the old events without throwing.
            this.events = new List<IApplicationUsageEvent>();
        }

        protected override IEnumerator<IApplicationUsageEvent> GetEnumerator()
        {
            return events.GetEnumerator();
        }
        #endregion
    }
}
