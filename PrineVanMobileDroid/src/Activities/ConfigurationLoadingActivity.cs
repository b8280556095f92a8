/*
 * Full-screen activity that only shows the configuration loading layout and reports its fixed
 * activity key to BaseActivity. With NoHistory set, Android does not keep it in the back stack
 * once the user leaves it.
 */
#region Namespace Header
using Android.App;
using PrineVan.Mobile.Droid.Application;
#endregion

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Theme = "@style/PrineVan.ConfigLoading",
              NoHistory = true)]
    public class ConfigurationLoadingActivity : BaseActivity, IAutomaticallyCloseActivity, IApplicationSetupActivity
    {
        #region Public Properties
        public const string ACTIVITY_KEY = "ConfigurationLoadingActivity";

        protected override string ActivityKey
        {
            get
            {
                return ACTIVITY_KEY;
            }
        }
        #endregion

        #region Lifecycle
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ConfigurationLoading);
        }
        #endregion
    }
}
