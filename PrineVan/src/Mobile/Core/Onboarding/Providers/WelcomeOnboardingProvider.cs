/*
 * Offers the first-run welcome screens until the OnboardingComplete setting is true.
 * CompleteOnboarding sets that value, so afterwards IsReady is false on every instance that reads
 * the same settings.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Core.Onboarding.Providers
{
    public class WelcomeOnboardingProvider : IOnboardingProcess
    {
        private IApplicationContext context;

        public WelcomeOnboardingProvider(IApplicationContext context)
        {
            this.context = context;
        }

        public OnboardingProcess Type => OnboardingProcess.Welcome;
        
        public IEnumerable<OnboardingScreen> Screens => GetScreens();

        public void CompleteOnboarding()
        {
            context.Settings.SetBooleanValue("OnboardingComplete", true);
        }

        public bool IsReady()
        {
            return !context.Settings.GetBooleanValue("OnboardingComplete");
        }

        /// <summary>
        /// The three screens are returned in this order each time Screens is read.
        /// </summary>
        private IEnumerable<OnboardingScreen> GetScreens()
        {
            yield return OnboardingScreen.WelcomeToPrineVan;
            yield return OnboardingScreen.Welcome_EHSAccelerated;
            yield return OnboardingScreen.Welcome_NoConnection;
        }
    }
}
