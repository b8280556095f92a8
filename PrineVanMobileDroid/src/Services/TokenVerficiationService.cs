/*
 * Background service that runs the token verification job whenever it is started. The base class
 * logs the start, the finish and any error.
 */
using Android.App;
using PrineVan.Mobile.Core.Service.Job;

namespace PrineVan.Mobile.Droid.Services
{
    [ Service ]
    public class TokenVerficiationService : BaseIntentService
    {
        #region Base Overrides
        protected override string ServiceName
        {
            get
            {
                return "token verification service";
            }
        }
        #endregion

        #region Protected
        protected override IServiceJob CreateJob()
        {
            return new TokenVerificationServiceJob();
        }
        #endregion
    }
}
