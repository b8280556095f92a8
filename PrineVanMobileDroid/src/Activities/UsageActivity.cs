/*
 * Lists usage events in a RecyclerView with a vertical LinearLayoutManager and a
 * UsageEventAdapter. NoHistory drops the screen once the user leaves it. Pull-to-refresh asks the
 * same adapter to rebind with NotifyDataSetChanged and then clears the spinner at once, because
 * nothing waits for new data. The refresh layout uses the settings_swipeRefreshUsage ID, the same
 * one the settings screen looks up.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Droid.Adapters.Settings;
using PrineVan.Mobile.Droid.Controls;
using Android.Support.V4.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(SettingsActivity), Label = "@string/Diagnostic_Usage_Text", Theme = "@style/PrineVan.Home", NoHistory = true)]
    public class UsageActivity : BaseActivity
    {
        #region Variable

        public const string ACTIVITY_KEY = "UsageActivity";

        #endregion
        #region Propert

        protected override string ActivityKey
        {
            get { return ACTIVITY_KEY; }
        }

        #endregion

        #region Delegate
        #endregion

        #region Override

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.UsageLayout);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.usage_toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.usage_recyclerDetails);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            var adapter = new UsageEventAdapter();
            recyclerView.SetAdapter(adapter);

            var swipeRefreshUsage = FindViewById<SwipeRefreshLayout>(Resource.Id.settings_swipeRefreshUsage);
            swipeRefreshUsage.Refresh += delegate
            {
                // Only a rebind is requested; the adapter instance is kept rather than replaced.
                adapter.NotifyDataSetChanged();
                swipeRefreshUsage.Refreshing = false;
            };
        }

        #endregion

        #region Event
        #endregion

        #region Method
        #endregion
    }
}
