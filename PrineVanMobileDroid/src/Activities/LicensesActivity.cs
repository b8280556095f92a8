/*
 * Lists licenses in a vertical RecyclerView fed by LicensesAdapter, under a toolbar with a back
 * arrow. Both the toolbar's Up button and the device Back button start MoreActivity in a new task
 * and finish this screen.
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
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.MainViews;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity( ParentActivity = typeof(MoreActivity), Label = "@string/More_License_Text" )]
    public class LicensesActivity : BaseActivity
    {
        public const string ACTIVITY_KEY = "LicensesActivity";
        
        
        RecyclerView recyclerView;
        
        
        
        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );
            SetContentView( Resource.Layout.Licenses );

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.contact_toolbar);
            SetSupportActionBar(toolbar);
            // add back button to the toolbar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.glyphicons_menu_left_white);


            // The linear layout manager stacks items vertically. DataBind runs last, after the
            // adapter is attached to the RecyclerView.
            var adapter = new LicensesAdapter();
            recyclerView = FindViewById<RecyclerView>( Resource.Id.licensesRecyclerView );
            recyclerView.SetLayoutManager( new LinearLayoutManager( this ) );
            recyclerView.SetAdapter( adapter );

            adapter.DataBind();
        }

        /// <summary>
        /// Only the Up button is handled, returning true. Other items return false without calling
        /// the base.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // here we are listening for the home button result code of 16908332
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HandleReturnHome();
                return true;
            }
            return false;
        }

        public override void OnBackPressed()
        {
            HandleReturnHome();
        }

        /// <summary>
        /// Starting MoreActivity and then finishing puts More in front instead of returning to the
        /// previous screen.
        /// </summary>
        void HandleReturnHome()
        {
            var intent = new Intent(this, typeof(MoreActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

    }
}
