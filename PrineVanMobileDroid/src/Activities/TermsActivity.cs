/*
 * Shows the terms layout under a toolbar with a back arrow. Both the toolbar's home item and the
 * back button go through HandleReturnHome. HandleReturnHome starts MoreActivity with the NewTask
 * flag and finishes this screen, instead of using the default back navigation.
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
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(MoreActivity), Label = "@string/Help_Terms_TabTitle")]
    public class TermsActivity : BaseActivity
    {
        #region Variable

        public const string ACTIVITY_KEY = "TermsActivity";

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

            SetContentView(Resource.Layout.TermsLayout);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.terms_toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only this item ID is handled here. Any other item returns false without calling the
            // base implementation.
            if(item.ItemId == 16908332)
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

        #endregion

        #region Event
        #endregion

        #region Method

        /// <summary>
        /// Finish is called after MoreActivity starts, so this screen does not stay on the back
        /// stack.
        /// </summary>
        private void HandleReturnHome()
        {
            var intent = new Intent(this, typeof(MoreActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
        #endregion
    }
}
