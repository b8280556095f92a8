using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Core.Usage
{
    /// <summary>
    /// A do-nothing monitor. ApplicationUsage.DefaultMonitor returns it when none is set, so
    /// callers never get null.
    /// </summary>
    public sealed class EmptyApplicationUsageMonitor : IApplicationUsageMonitor
    {
        #region Singleton
        /*
         * Singleton for the application usage monitor, to prevent subclasses for create new singletons which can cause
         * bugs in the framework, setter is not allowed.
         */
        private static IApplicationUsageMonitor instance;
        public static IApplicationUsageMonitor Instance
        {
            get
            {
                // The lazy creation is not locked. Concurrent first calls may create separate
                // instances, which is harmless because the monitor has no state.
                if (instance == null)
                {
                    instance = new EmptyApplicationUsageMonitor();
                }
                return instance;
            }
        }
        #endregion

        private EmptyApplicationUsageMonitor()
        {
        }

        #region IApplicationUsageMonitor
        public void RecordEvent(IApplicationUsageEvent usageEvent)
        {
            // Do nothing
        }

        public void ClearEvents()
        {
            // Do nothing
        }
        #endregion

        #region IEnumerable
        public IEnumerator<IApplicationUsageEvent> GetEnumerator()
        {
            // A fresh empty enumerator on each call.
            return Enumerable.Empty<IApplicationUsageEvent>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
