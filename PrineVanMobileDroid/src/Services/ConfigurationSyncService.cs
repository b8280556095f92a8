/*
 * Background service whose job checks whether the configuration has been updated. The base class
 * handles logging, the readiness check and error recording.
 */
using Android.App;
using PrineVan.Mobile.Core.Service.Job;

namespace PrineVan.Mobile.Droid.Services
{
    [ Service ]
    public class ConfigurationSyncService : BaseIntentService
    {
        #region Base Overrides
        protected override string ServiceName
        {
            get
            {
                return "config sync service";
            }
        }
        #endregion

        #region Protected
        protected override IServiceJob CreateJob()
        {
            return new HasConfigurationUpdatedServiceJob();
        }
        #endregion
    }
}
