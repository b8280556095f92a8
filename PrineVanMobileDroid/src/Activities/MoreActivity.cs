/*
 * Shows the More menu: a list of text entries that open the FAQ, contact, feedback and licenses
 * screens, a store entry, a share sheet, and the terms document in a browser. The FAQ entry is
 * shown only when the local repository holds at least one FAQ row. Every entry is wired in
 * OnCreate with its own click handler.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Entities;
using Android.Content;
using Android.Net;
using Android.Views;

namespace PrineVan.Mobile.Droid.Activities
{
	[Activity(Label = "@string/Navigation_More_Text", Theme = "@style/PrineVan.Home")]
	public class MoreActivity : BaseMainActivity
	{
		public const string ACTIVITY_KEY = "MoreActivity";

		protected override string ActivityKey => ACTIVITY_KEY;

		protected override int ContentViewResourceId => Resource.Layout.MoreView;

		protected override MainActivityType TypeMainActivity => MainActivityType.More;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			// Held as a plain View, since only its visibility and Click are used.
			View layoutFaq = FindViewById<TextView>(Resource.Id.LayoutFAQ);

			var btnContact = FindViewById<TextView>(Resource.Id.BtnMoreActivity_Contact);
            var btnFeedback = FindViewById<TextView>(Resource.Id.BtnMoreActivity_Feedback);
			var btnPlayStore = FindViewById<TextView>(Resource.Id.BtnMoreActivity_PlayStore);

			var btnShareAndEarn = FindViewById<TextView>(Resource.Id.BtnMoreActivity_ShareAndEarn);

			var btnTerms = FindViewById<TextView>(Resource.Id.BtnMoreActivity_Terms);

			var btnLicensing = FindViewById<TextView>(Resource.Id.layout_more_list_licensing);

			// Hide the FAQ layout if there are no FAQs.
			AndroidControlUtility.SetVisible(layoutFaq, Repository.GetCount<FaqEntity>() > 0);

			layoutFaq.Click += (a, b) => StartActivity(typeof(FaqActivity));
			btnContact.Click += (a, b) => StartActivity(typeof(ContactActivity));
			btnFeedback.Click += (a, b) => StartActivity(typeof(FeedbackActivity));
			btnPlayStore.Click += (a, b) => OpenPlayStore();

			btnShareAndEarn.Click += (a, b) =>
			{
				// Any exception from building or starting the share chooser is swallowed, so a
				// failure leaves the screen as it was.
				try
				{
					var intent = new Intent (Intent.ActionSend);
					intent.SetType("text/plain");
					intent.PutExtra (Intent.ExtraSubject, Resources.GetString(Resource.String.Share_Velocity_Subject));
					// The shared text is the localized message followed by a link, with blank
					// lines around each.
					intent.PutExtra (Intent.ExtraText, string.Format ("\n{0}\n\n{1}\n\n", Resources.GetString (Resource.String.Share_Velocity_Text), "https://www.company.example/mobile-app-starter-kit/"));
					StartActivity (Intent.CreateChooser (intent, Resources.GetString (Resource.String.Share_Velocity_ShareTitle)));
				}
				catch (Exception) {}
			};

			btnTerms.Click += (a, b) =>
			{
				try
				{
					// Opens the terms document with whichever app handles the link. Failures, such
					// as no app being able to handle it, are swallowed.
					var browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.company.example/wp-content/uploads/2017/07/Terms-and-Conditions.txt"));
					// NewTask starts the viewer in its own task.
					browserIntent.AddFlags(ActivityFlags.NewTask);
					StartActivity(browserIntent);
				}
				catch (Exception) {}
			};

			btnLicensing.Click += (a, b) => StartActivity (typeof(LicensesActivity));
        }
	}
}
