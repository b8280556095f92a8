/*
 * Shows a return-to-the-app onboarding when the last recorded activity is more than
 * LongTimeAwayDaysThreshold days old. Once the user finishes it, a new activity time is recorded.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Core.Onboarding.Providers
{
    public class LongtimeAwayOnboardingProvider : IOnboardingProcess
    {
        internal static int LongTimeAwayDaysThreshold = 90;

        private IApplicationContext context;

        private bool? isReady = null;
        private bool isComplete = false;

        public OnboardingProcess Type => OnboardingProcess.LongTimeAway;

        public LongtimeAwayOnboardingProvider(IApplicationContext context)
        {
            this.context = context;
        }

        public IEnumerable<OnboardingScreen> Screens => GetScreens();

        public void CompleteOnboarding()
        {
            // Makes IsReady report false for the rest of this instance's life, even though the
            // cached readiness stays true.
            isComplete = true;
			
            context.Settings.SetDateValue("LastActivity", System.DateTime.Now);
        }

        public bool IsReady()
        {
            // Readiness is worked out once and cached. With the 90-day threshold, a last activity
            // 100 days ago makes it ready, while 30 days ago does not. No stored value never makes
            // it ready.
            if (!isReady.HasValue)
            {
                var lastActivity = context.Settings.GetDateValue("LastActivity");
                isReady = lastActivity.HasValue && lastActivity.Value.AddDays(LongTimeAwayDaysThreshold) < System.DateTime.Now;
            }
            return isReady.Value && !isComplete;
        }

        private IEnumerable<OnboardingScreen> GetScreens()
        {
            yield return OnboardingScreen.LongTimeAway;
            yield return OnboardingScreen.Welcome_EHSAccelerated;
            yield return OnboardingScreen.Welcome_NoConnection;
        }
    }
}
