/*
 * Shared base for the main tabbed screens, which share a bottom bar of Home, History, Add,
 * Settings and More. Each subclass names its tab through TypeMainActivity. OnCreate inflates the
 * subclass layout, stores its key as "LastMainActivity", highlights that tab and wires click
 * handlers only on the other tabs; OnResume reapplies the highlight and the key. Tab buttons start
 * the matching activity without animation. Add opens a dialog of the configured add-new forms,
 * which starts FormActivity with the chosen index. Back goes to Home, or from Home to the device
 * launcher.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using static PrineVan.Mobile.Droid.Resource;
namespace PrineVan.Mobile.Droid.Activities
{
    public abstract class BaseMainActivity : BaseActivity
    {
        /// <summary>
        /// Other has no tab; the default branches in OnCreate and OnResume highlight Home for it.
        /// </summary>
        protected enum MainActivityType
        {
            Other,
            Home,
            History,
            Settings,
            More
        }

        /// <summary>
        /// A button field stays null for the activity's own tab, because OnCreate looks up only the
        /// buttons it wires. Each click handler reads only its own field, so it never sees null.
        /// </summary>
        LinearLayout navButtonHome;
        LinearLayout navButtonHistory;
        LinearLayout navButtonAddNew;
        LinearLayout navButtonSettings;
        LinearLayout navButtonMore;
        ImageView navIconHome;
        ImageView navIconHistory;
        ImageView navIconSettings;
        ImageView navIconMore;
        TextView navTextHome;
        TextView navTextHistory;
        TextView navTextSettings;
        TextView navTextMore;

        /// <summary>
        /// The layout must contain every main_nav id looked up in OnCreate. Otherwise FindViewById
        /// returns null and the next call on that view throws.
        /// </summary>
        protected abstract int ContentViewResourceId { get; }

        protected abstract MainActivityType TypeMainActivity { get; }

        protected override void OnCreate(Bundle bundle)
        {
			base.OnCreate(bundle);
			SetContentView(ContentViewResourceId);

            if (VelocityApplication != null && VelocityApplication.Settings != null)
            {
                VelocityApplication.Settings.SetTextValue("LastMainActivity", ActivityKey);
            }

            navIconHome = FindViewById<ImageView>(Id.main_nav_icon_home);
            navIconHistory = FindViewById<ImageView>(Id.main_nav_icon_history);
            navIconMore = FindViewById<ImageView>(Id.main_nav_icon_more);
            navIconSettings = FindViewById<ImageView>(Id.main_nav_icon_settings);
            navTextHome = FindViewById<TextView>(Id.main_nav_text_home);
            navTextHistory = FindViewById<TextView>(Id.main_nav_text_history);
            navTextMore = FindViewById<TextView>(Id.main_nav_text_more);
            navTextSettings = FindViewById<TextView>(Id.main_nav_text_settings);

            // Selecting the icon switches it to its selected drawable state, and the label is
            // tinted velocityGreen. For example, History selects navIconHistory and tints
            // navTextHistory.
            switch (TypeMainActivity)
			{
                case MainActivityType.Home: default: navIconHome.Selected = true;
                                            navTextHome.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, PrineVan.Mobile.Droid.Resource.Color.velocityGreen)));
                                            break;
                case MainActivityType.History: navIconHistory.Selected = true;
                                            navTextHistory.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, PrineVan.Mobile.Droid.Resource.Color.velocityGreen)));
                                            break;
                case MainActivityType.Settings: navIconSettings.Selected = true;
                                            navTextSettings.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, PrineVan.Mobile.Droid.Resource.Color.velocityGreen)));
                                            break;
                case MainActivityType.More: navIconMore.Selected = true;
                                            navTextMore.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, PrineVan.Mobile.Droid.Resource.Color.velocityGreen)));
                                            break;
			}

			// The current tab's button gets no handler, so tapping it does nothing instead of
			// starting another copy of this activity.
			if (TypeMainActivity != MainActivityType.Home)
            {
                navButtonHome = (LinearLayout)FindViewById(Resource.Id.main_nav_button_home);
                navButtonHome.Click += new EventHandler(navButtonHome_Click);
            }
            if (TypeMainActivity != MainActivityType.History)
            {
                navButtonHistory = (LinearLayout)FindViewById(Resource.Id.main_nav_button_history);
                navButtonHistory.Click += new EventHandler(navButtonHistory_Click);
            }
            
            navButtonAddNew = (LinearLayout)FindViewById(Resource.Id.main_nav_button_add);
            navButtonAddNew.Click += new EventHandler(navButtonAddNew_Click);


            if (TypeMainActivity != MainActivityType.Settings)
            {
                navButtonSettings = (LinearLayout)FindViewById(Resource.Id.main_nav_button_settings);
                navButtonSettings.Click += new EventHandler(navButtonSettings_Click);
            }

            if (TypeMainActivity != MainActivityType.More)
            {
                navButtonMore = (LinearLayout)FindViewById(Resource.Id.main_nav_button_more_);
                navButtonMore.Click += new EventHandler(navButtonMore_Click);
            }
        }
                
        protected override void OnResume()
        {
            base.OnResume();

		    // All four icons are cleared before the current one is selected again, so only this
		    // activity's tab shows as selected after resuming.
		    navIconHome.Selected = false;
		    navIconHistory.Selected = false;
		    navIconSettings.Selected = false;
		    navIconMore.Selected= false;

            switch (TypeMainActivity)
			{
                case MainActivityType.Home: default: navIconHome.Selected = true; break;
                case MainActivityType.History: navIconHistory.Selected = true; break;
                case MainActivityType.Settings: navIconSettings.Selected = true; break;
                case MainActivityType.More: navIconMore.Selected = true; break;
			}

            // Stored again on resume, so returning to this tab through Back also updates
            // "LastMainActivity".
            if (VelocityApplication != null && VelocityApplication.Settings != null)
            {
                VelocityApplication.Settings.SetTextValue("LastMainActivity", ActivityKey);
            }
        }

        /// <summary>
        /// From any other tab, Back opens Home with NoHistory, so that Home instance is dropped
        /// from history once left. From Home, Back opens the device launcher and finishes this
        /// activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (TypeMainActivity != MainActivityType.Home)
            {
                var intent = new Intent(this, typeof(HomeActivity));
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask | ActivityFlags.NoAnimation);
                StartActivity(intent);
            }
            else
            {
                var launchIntent = new Intent(Intent.ActionMain);
                launchIntent.AddCategory(Intent.CategoryHome); // this is keeping it from reloading the app
                launchIntent.AddFlags(ActivityFlags.ClearTop);
                this.StartActivity(launchIntent);

                Finish();
            }
        }

        /// <summary>
        /// Public entry that opens the same add-new dialog as the bar's Add button.
        /// </summary>
        public void ShowAddRecordOptions()
        {
            presentAddNewOptions();
        }


        /// <summary>
        /// Same pattern as the other tab handlers: mark the button selected, then start the target
        /// without animation, leaving this activity unfinished.
        /// </summary>
        void navButtonSettings_Click(object sender, EventArgs e)
        {
            navButtonSettings.Selected = true;

			var intent = new Intent(this, typeof(SettingsActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
        }

        void navButtonMore_Click(object sender, EventArgs e)
        {
            navButtonMore.Selected = true;

			var intent = new Intent(this, typeof(MoreActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
        }

        void navButtonHistory_Click(object sender, EventArgs e)
        {
            navButtonHistory.Selected = true;

            var intent = new Intent(this, typeof(HistoryActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
        }

        void navButtonHome_Click(object sender, EventArgs e)
        {
            navButtonHome.Selected = true;

            var intent = new Intent(this, typeof(HomeActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
        }

        void navButtonAddNew_Click(object sender, EventArgs e)
        {
            presentAddNewOptions();
        }

        /// <summary>
        /// Each configured add-new form becomes a row titled by its evaluated Title. A null Title,
        /// or a null result from Evaluate, falls back to AddNewFormTitle, so the rows keep the
        /// order and count of GetAddNewForms.
        /// </summary>
        void presentAddNewOptions()
        {
            var formNames = VelocityApplication.Configuration.GetAddNewForms()
                .Select(f => f.Title?.Evaluate() ?? Resources.GetText(Resource.String.AddNewFormTitle)).ToArray();

            var customTitle = Resources.GetText(Resource.String.RecordChooseTitle);
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(customTitle);
            builder.SetItems(formNames, addNew_Click);

            builder.Show();
        }

        /// <summary>
        /// args.Which is the tapped row's position and is sent as "FormIndex". For example, tapping
        /// the third row sends 2, the third form from GetAddNewForms.
        /// </summary>
        void addNew_Click(object sender, DialogClickEventArgs args)
        {
            var addNewIntent = new Intent(this, typeof(FormActivity));
            addNewIntent.PutExtra("FormIndex", args.Which);
            this.StartActivity(addNewIntent);
        }
    }
}
