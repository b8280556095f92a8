/*
 * Runs the first-use onboarding flow. Screens from OnboardingManager's providers become layout
 * ids; fire-only and lone-worker-only screens are dropped when those modules are absent. Each page
 * is inflated into a ViewFlipper with a matching progress toggle. Next buttons, progress toggles
 * and the skip link move through ShowStage or FinishOnboarding, and they share CurrentStageNumber,
 * which has to match the flipper's displayed child. FinishOnboarding completes every provider
 * before it starts the next activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using PrineVan.Mobile.Core.Onboarding;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Droid.Activities
{
	[Activity(Theme = "@style/PrineVan.Onboarding")]
	public class OnboardingActivity : BaseActivity
	{

		public const string ACTIVITY_KEY = nameof(OnboardingActivity);

		/// <summary>
		/// Index of the page shown in the flipper and of the selected progress toggle. After
		/// OnCreate, only ShowStage changes it.
		/// </summary>
		int CurrentStageNumber;

		protected override string ActivityKey => ACTIVITY_KEY;
		ViewFlipper flipper;
		TextView textboxSkip;
		protected int NumberOfStages { get; private set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Onboarding);

			var onboardingProviders = OnboardingManager.Instance.GetOnboardingProviders(true);

			flipper = (ViewFlipper)FindViewById(Resource.Id.textbox_flipper);
			textboxSkip = (TextView)FindViewById(Resource.Id.textbox_skip);
			var progressTarget = (LinearLayout)FindViewById(Resource.Id.progress_system);

			var includeFire = Core.Configuration.ApplicationConfigurationUtilities.HasModule(Core.ApplicationModules.Fire);
			var includeLone = Core.Configuration.ApplicationConfigurationUtilities.HasModule(Core.ApplicationModules.AloneWorker);
			// Set when the fire location page is included; it keeps the last page's next button
			// from being relabelled Done.
			var launchFireFirst = false;

			// Layout ids in provider and screen order. Example: Welcome, ReceiveSms and Calendar
			// without the Fire module give two pages.
			ICollection<int> pages = new List<int>();

			if (onboardingProviders != null)
			{
				foreach (var provider in onboardingProviders)
				{
					foreach (var screen in provider.Screens)
					{
						switch (screen)
						{
							case OnboardingScreen.TextReminder:
								pages.Add(Resource.Layout.OnboardingQuestionAppReminders);
								break;
							case OnboardingScreen.Alerts:
								pages.Add(Resource.Layout.OnboardingQuestionAlerts);
								break;
							case OnboardingScreen.Calendar:
								pages.Add(Resource.Layout.OnboardingQuestionCalendar);
								break;
							case OnboardingScreen.Welcome:
								pages.Add(Resource.Layout.OnboardingWelcome);
								break;
							case OnboardingScreen.ReceiveSms:
								if (includeFire)
								{
									pages.Add(Resource.Layout.OnboardingQuestionSms);
								}
								break;
							case OnboardingScreen.LocationAlways:
								if (includeFire)
								{
									pages.Add(Resource.Layout.OnboardingQuestionLocationAlways);
									launchFireFirst = true;
								}
								break;
							case OnboardingScreen.LocationWhenInUse:
								if (includeLone)
								{
									pages.Add(Resource.Layout.OnboardingQuestionLocationWhenInUse);
								}
								break;
						}
					}
				}
			}

			// Used for every later check of whether the last page has been reached.
			NumberOfStages = pages.Count;

			var inflater = (LayoutInflater)GetSystemService(LayoutInflaterService);

			progressButtons = new List<View>();
			nextButtons = new List<View>();

			var pageCount = 0;


			foreach (int page in pages)
			{
				// Each page layout needs a nextButton, because its Click is hooked without a null
				// check; launchFireButton is optional.
				View pageView = inflater.Inflate(page, null);
				flipper.AddView(pageView);

				Button nextButton = pageView.FindViewById<Button>(Resource.Id.nextButton);
				nextButtons.Add(nextButton);
				nextButton.Click += NextButton_Click;

				Button launchFireButton = pageView.FindViewById<Button>(Resource.Id.launchFireButton);
				if (launchFireButton != null)
				{
					launchFireButton.Click += (a, b) =>
					{
						// Ends onboarding at the checklist screen instead of HomeActivity.
						FinishOnboarding(typeof(MyChecklistsManageActivity));
					};
				}

				View progressView = inflater.Inflate(Resource.Layout.OnboardingSystemCheck, null);
				progressTarget.AddView(progressView);

				// progressButtons and nextButtons are filled in page order, so a button's index in
				// its list is its stage number.
				ToggleButton progressButton = progressView.FindViewById<ToggleButton>(Resource.Id.viewFlipperProgressSystem_ToggleButton);
				progressButtons.Add(progressButton);
				progressButton.Click += ProgressButton_Click;

				pageCount++;

				//last stage has special string
				if (pageCount >= NumberOfStages
					&& launchFireFirst == false)
				{
					nextButton.Text = Resources.GetString(Resource.String.Onboarding_Done);
				}
			}

			CurrentStageNumber = 0;
			// With no pages the list is empty and no toggle is selected.
			if (progressButtons != null
				&& progressButtons.Any())
			{
				progressButtons[CurrentStageNumber].Selected = true;
			}

			// Skipping records an event and finishes to HomeActivity from any stage.
			textboxSkip.Click += (a, b) =>
			{
				UserActions.RecordApplicationEvent("Onboarding Skipped", null, null);
				FinishOnboarding(typeof(HomeActivity));
			};

			ForwardInAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_forward_in);
			ForwardOutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_forward_out);
			BackInAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_back_in);
			BackOutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_back_out);

			UserActions.RecordApplicationEvent("Onboarding Seen", null, null);
		}

		private void ProgressButton_Click(object sender, EventArgs e)
		{
			// The toggle's position in progressButtons is the stage to show.
			if (sender is View button)
			{
				ShowStage(progressButtons.IndexOf(button));
			}
		}

		protected Animation ForwardInAnimation { get; private set; }
		protected Animation ForwardOutAnimation { get; private set; }
		protected Animation BackInAnimation { get; private set; }
		protected Animation BackOutAnimation { get; private set; }
		List<View> progressButtons;
		List<View> nextButtons;

		/// <summary>
		/// Before the last stage, shows the page after the tapped button's own position; on the
		/// last stage it finishes to HomeActivity. Example: with 3 stages and stage 2 shown, a tap
		/// finishes.
		/// </summary>
		private void NextButton_Click(object sender, EventArgs e)
		{
			if (sender is View button)
			{
				int pos = nextButtons.IndexOf(button);
				if (CurrentStageNumber < NumberOfStages - 1)
				{
					ShowStage(pos + 1);
				}
				else
				{
					FinishOnboarding(typeof(HomeActivity));
				}
			}
		}

		private void ShowStage(int stageNumber)
		{
			// Tapping the current stage changes nothing, so no animation runs.
			if (stageNumber == CurrentStageNumber)
			{
				return;
			}

			// Moving to a lower index uses the back slide animations, otherwise the forward ones.
			// The skip link is hidden only on the last page.
			flipper.InAnimation = stageNumber < CurrentStageNumber ? BackInAnimation : ForwardInAnimation;
			flipper.OutAnimation = stageNumber < CurrentStageNumber ? BackOutAnimation : ForwardOutAnimation;

			textboxSkip.Visibility = stageNumber < NumberOfStages - 1 ? ViewStates.Visible : ViewStates.Invisible;

			// Clearing every toggle first leaves exactly one selected.
			progressButtons.ForEach(b => b.Selected = false);
			progressButtons[stageNumber].Selected = true;

			// The flipper's children were added in page order, so the stage number is also the
			// child index.
			flipper.DisplayedChild = stageNumber;
			CurrentStageNumber = stageNumber;
		}

		/// <summary>
		/// Method to cause all of the onboarding providers to finalize and remove the intro page from ever showing again, then they go to the targetActivity page
		/// </summary>
		/// <param name="targetActivity">Activity to start after completing onboarding</param>
		void FinishOnboarding(Type targetActivity)
		{
			// Providers are requested again here, including any whose screens were dropped by the
			// module checks, and each is completed before the target starts. This activity is not
			// finished here.
			var processes = OnboardingManager.Instance.GetOnboardingProviders(true);

			foreach (var manager in processes)
			{
				manager.CompleteOnboarding();
			}

			StartActivity(new Intent(this, targetActivity));
		}
	}
}
