/*
 * Diagnostic screen that reads the default display's metrics and shows density, per-axis DPI and
 * pixel size in one text view. It sits under a toolbar with a back arrow. NoHistory removes it
 * from the back stack once the user leaves it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;
using Android.Views.InputMethods;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(SettingsActivity), Label = "Design", Theme = "@style/PrineVan.Home", NoHistory = true)]
    public class DesignGuideActivity : BaseActivity
    {
        public const string ACTIVITY_KEY = "DesignGuideActivity";

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DesignGuideActivity);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.contact_toolbar);
            SetSupportActionBar(toolbar);
            // add back button to the toolbar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.glyphicons_menu_left_white);

            // GetMetrics fills the empty DisplayMetrics in place. DensityDpi is cast to int so the
            // density prints as a number rather than an enum name.
            var displayMetrics = new Android.Util.DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            var metricDescription = FindViewById<TextView>(Resource.Id.metricDescription);
            metricDescription.Text = $"Display Metric Density: {(int)displayMetrics.DensityDpi}, DPI: {displayMetrics.Xdpi}x{displayMetrics.Ydpi}, Pixels: {displayMetrics.WidthPixels}x{displayMetrics.HeightPixels}";
        }


    }
}
