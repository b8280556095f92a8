/*
 * Background service that runs the pull responsibilities job. The base class checks readiness and
 * records any failure.
 */
using Android.App;
using PrineVan.Mobile.Core.Service.Job;

namespace PrineVan.Mobile.Droid.Services
{
    [ Service ]
    public class PullResponsibilitiesService : BaseIntentService
    {
		#region Base Overrides
		protected override string ServiceName
		{
		    get
		    {
		        return "pull responsibilities service";
		    }
		}
		#endregion

		#region Protected
		protected override IServiceJob CreateJob()
		{
			return new PullResponsibilitiesServiceJob();
		}
		#endregion
    }
}
