/*
 * Shared base for the app's activities. OnCreate records a usage event, saves the activity's key
 * in application settings, forces portrait, colors the status bar and makes this the application's
 * current activity; OnResume sets that again. Subclasses supply ActivityKey, which is written to
 * those records and which GetActivityTypeByKey maps back to a type. It also offers a receiver
 * unregister that tolerates unregistered receivers, a Play Store launcher with a web fallback, and
 * a screen-size lookup.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Activities.Form;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls;


namespace PrineVan.Mobile.Droid.Activities
{
	public abstract class BaseActivity : AppCompatActivity
	{
		/// <summary>
		/// A stored key resolves back to a type only if it matches a case in GetActivityTypeByKey.
		/// </summary>
		protected abstract string ActivityKey { get; }
		protected virtual VelocityApplication VelocityApplication 
		{ 
			get
			{ 
				return VelocityApplication.Current;
			} 
		}

		public ScreenType ScreenType
		{ get { return GetScreenType(); } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ApplicationUsage.Record(new ApplicationUsageEvent(
                ApplicationUsageEventType.Activity,
                string.Format("Activity Loaded: {0}", ActivityKey)));

            // Setup activities skip both the log and the stored key. Form activities are logged
            // but do not overwrite "LastAndroidActivity", so that setting keeps the last screen
            // that is neither a form nor a setup screen.
            if (!(this is IApplicationSetupActivity))
            {
                VelocityApplication.LogLastActivity();
                if (!(this is IFormActivity) && VelocityApplication.Settings != null)
                {
                    VelocityApplication.Settings.SetTextValue("LastAndroidActivity", ActivityKey);
                }
            }

            RequestedOrientation = ScreenOrientation.Portrait;

            // Only for Android 5.0 and beyond
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                // SetStatusBarColor needs API 21, so older devices keep the theme's status bar.
                Window.DecorView.SystemUiVisibility = 0;   //Enable Default Status Bar
                Window.SetStatusBarColor(new Android.Graphics.Color(ContextCompat.GetColor(this, PrineVan.Mobile.Droid.Resource.Color.status_bar)));
            }

            // OnResume sets this again because another activity may have replaced it while this
            // one was in the background.
            VelocityApplication.CurrentActivity = this;
            VelocityApplication.LastCreatedActivityKey = ActivityKey;
        }

        protected override void OnResume()
        {
            base.OnResume();

            VelocityApplication.CurrentActivity = this;
        }

		/// <summary>
		/// A null receiver is ignored and any exception from the platform call is swallowed, so
		/// callers can unregister without tracking whether they registered.
		/// </summary>
		public override void UnregisterReceiver(BroadcastReceiver receiver)
		{
            if (receiver != null)
            {
                try
                {
                    base.UnregisterReceiver(receiver);
                }
                catch (Exception)
                {
                    // Ignore exception.  Receiver may have not been registered yet.
                }
            }
		}

        /// <summary>
        /// The market: scheme is tried first. If no installed app handles it, the
        /// ActivityNotFoundException is caught and the same package id opens as a Play Store web
        /// URL.
        /// </summary>
        public void OpenPlayStore()
        {
            string packageName = PackageName;
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + packageName));
                intent.AddFlags(ActivityFlags.NewTask);
                StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageName));
                intent.AddFlags(ActivityFlags.NewTask);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// The screenType resource is compared in lower case. Any value other than the four names,
        /// for example "xlarge", falls back to Normal.
        /// </summary>
        private ScreenType GetScreenType()
        {
            switch (Resources.GetString(Resource.String.screenType).ToLowerInvariant())
            {
				case "normal":
                    return ScreenType.Normal;
				case "small":
                    return ScreenType.Small;
                case "large":
                    return ScreenType.Large;
                case "extralarge":
                    return ScreenType.ExtraLarge;
				default:
					return ScreenType.Normal;
            }
        }

        /// <summary>
        /// Maps an ActivityKey back to a type. A null or empty key, or any unlisted key, returns
        /// null. Matching is case-sensitive, so "homeactivity" yields null.
        /// </summary>
        public static Type GetActivityTypeByKey(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                switch (key)
                {
                    case "ConfigurationLoadingActivity":
                        return typeof(ConfigurationLoadingActivity);
                    case "FormActivity":
                        return typeof(FormActivity);
                    case "PartnerIdActivity":
                        return typeof(PartnerIdActivity);
                    case "FormsLoginActivity":
                        return typeof(FormsLoginActivity);
                    case "SsoLoginActivity":
						return typeof(SsoLoginActivity);
					case "MoreActivity":
						return typeof(MoreActivity);
					case "HistoryActivity":
						return typeof(HistoryActivity);
					case "HomeActivity":
						return typeof(HomeActivity);
					case "OnboardingActivity":
						return typeof(OnboardingActivity);
                    case "SettingsActivity":
                        return typeof(SettingsActivity);
                    case "SplashActivity":
                        return typeof(SplashActivity);
                    case "TreeLookupActivity":
                        return typeof(TreeLookupActivity);
                    case "FaqActivity":
                        return typeof(FaqActivity);
                    case ContactActivity.ACTIVITY_KEY:
                        return typeof(ContactActivity);
                    case FeedbackActivity.ACTIVITY_KEY:
                        return typeof(FeedbackActivity);
                    case "TermsActivity":
                        return typeof(TermsActivity);
					case "MyChecklistsManageActivity":
						return typeof(MyChecklistsManageActivity);
					case "MyChecklistsAddActivity":
						return typeof(MyChecklistsAddActivity);
					case LicensesActivity.ACTIVITY_KEY:
						return typeof(LicensesActivity);
				}
			}

			return null;
		}
	}
}
