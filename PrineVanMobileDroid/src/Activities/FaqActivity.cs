/*
 * Shows the FAQ question sections in a vertical list with a toolbar back arrow. The toolbar Home
 * item and the hardware Back key both go through HandleReturnHome, which starts MoreActivity with
 * the NewTask flag and then finishes this activity, so going back always lands on MoreActivity.
 */
#region Namespace Header
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using PrineVan.Mobile.Droid.Application;
using PrineVan.Mobile.Droid.Adapters.MainViews;
#endregion

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(MoreActivity), Label = "@string/FAQ_Text")]
    public class FaqActivity : BaseActivity
    {
        #region Public Properties
        public const string ACTIVITY_KEY = "FaqActivity";

        protected override string ActivityKey
        {
            get
            {
                return ACTIVITY_KEY;
            }
        }
        #endregion

        #region Lifecycle
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Faq);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.Icon_ArrowBack);

            RecyclerView questionSectionsView = FindViewById<RecyclerView> (Resource.Id.Faq_QuestionSections);
            LinearLayoutManager linearLayoutManager = new LinearLayoutManager(this);
            // With auto-measure on, the layout manager sizes the RecyclerView from its children
            // instead of requiring a fixed size.
            linearLayoutManager.AutoMeasureEnabled = true;
            questionSectionsView.SetLayoutManager(linearLayoutManager);

            FaqAdapter faqAdapter = new FaqAdapter();
            questionSectionsView.SetAdapter(faqAdapter);
            // DataBind is called only after the adapter is attached to the RecyclerView.
            faqAdapter.DataBind();
        }
        #endregion

        #region Implement Event Handlers
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the Home/Up item is handled here; any other item returns false and is not
            // treated as handled by this method.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HandleReturnHome();
                return true;
            }
            return false;
        }

        public override void OnBackPressed()
        {
            // Back is overridden so it behaves exactly like the toolbar arrow instead of using the
            // default back-stack behaviour.
            HandleReturnHome();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Starts MoreActivity explicitly and finishes this one, whatever activity launched it.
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
