using System.Linq;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Service.Job
{
    public class LogPersistingServiceJob : IServiceJob
    {
        #region Properties

        /// <summary>
        /// Static, so the count is shared by every instance of this job.
        /// </summary>
        public static int RunCount { get; set;}

        /// <summary>
        /// The handler that persists the usage events of this run
        /// </summary>
        protected IApplicationUsageEventHandler UsageEventHandler
        {
            get;
            private set;
        }


        #endregion

        public void PerformJob(IApplication application)
        {
            if (application == null)
            {
                return;
            }

            RunCount++;

            // Always false, so the check below depends only on readiness and the monitor.
            bool recordAvailable = false;

            // Persist the logs if there are events
            if (application.IsReady() && application.Monitor != null && !recordAvailable)
            {
                // A new handler is made each run for the given application.
                UsageEventHandler = new ApplicationUsageEventHandler(application);
                PersistUsageEvents(application);
            }
        }


        public virtual void PersistUsageEvents(IApplication application)
        {
            if (application.Monitor.Any())
            {
                int count = 0;

                // Perform this on a list so that it can iterate over the events without locking the whole collection
                foreach (IApplicationUsageEvent usageEvent in application.Monitor.ToList())
                {
                    if (UsageEventHandler.TryHandleEvent(usageEvent))
                    {
                        count++;
                    }
                }

                // All events are cleared, including ones the handler declined and ones added after
                // the copy, so those are lost.
                application.Monitor.ClearEvents();

                ApplicationUsage.Debug("Usage Log Cleared by LogPersistingServiceJob", null, null);

                if (count > 0)
                {
                    ApplicationUsage.Debug("Usage Log Persisted", string.Format("{0} usage event(s) persisted.", count), null);
                }
            }
        }
    }
}
