/*
 * Background service that runs the core command queue job inside a wrapper, so that record sync
 * notifications can be posted while the queue runs.
 */
using Android.App;
using PrineVan.Mobile.Core.Service.Job;
using PrineVan.Mobile.Droid.Services.ServiceJob;

namespace PrineVan.Mobile.Droid.Services
{
    [ Service ]
    public class CommandQueueService : BaseIntentService
    {
        #region Base Overrides
        protected override string ServiceName
        {
            get
            {
                return "command queue service";
            }
        }
        #endregion

        #region Protected
        protected override IServiceJob CreateJob()
        {
            // The Android wrapper registers a record sync receiver around each run of the core
            // job.
            return new AndroidCommandQueueServiceJob( new Core.Service.Job.CommandQueueServiceJob() );
        }
        #endregion
    }
}
