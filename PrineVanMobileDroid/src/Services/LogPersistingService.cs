/*
 * Background service that runs the log persisting job each time it is started. It relies on the
 * base class for logging, readiness checks and error recording.
 */
using Android.App;
using PrineVan.Mobile.Core.Service.Job;

namespace PrineVan.Mobile.Droid.Services
{
    [ Service ]
    public class LogPersistingService : BaseIntentService
    {
        #region Base Overrides
        protected override string ServiceName
        {
            get
            {
                return "log persisting service";
            }
        }
        #endregion

        #region Protected
        protected override IServiceJob CreateJob()
        {
            return new LogPersistingServiceJob();
        }
        #endregion
    }
}
