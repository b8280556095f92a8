using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Onboarding.Providers;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Core.Onboarding
{
    /// <summary>
    /// Lazy singleton that owns the set of onboarding processes.
    /// </summary>
    public class OnboardingManager
    {
        private static OnboardingManager onboardingManager;

        protected IEnumerable<IOnboardingProcess> onboardingProviders;

        public static OnboardingManager Instance
        {
            get
            {
                if (onboardingManager == null)
                {
                    onboardingManager = new OnboardingManager();
                }
                return onboardingManager;
            }
        }

        /// <summary>
        /// Specify whether you want onboarding processes that are basically ready (sufficient criteria has been met).
        /// False means "HasOnboarding" and "NeedsOnboarding"
		/// True means that it is declared onboarding, but not necessarily ready since the criteria may not be met.
        /// </summary>
        /// <param name="onlyReady">any ready onboarding process, or all onboarding processes.</param>
        public IEnumerable<IOnboardingProcess> GetOnboardingProviders(bool onlyReady = true)
        {
            // Providers stay null until RegisterProviders runs with settings, and in that case the
            // filtered path yields no providers.
            if (!onlyReady) return onboardingProviders;

            if (onboardingProviders == null) return Enumerable.Empty<IOnboardingProcess>();

            return onboardingProviders.Where(p => p.IsReady());
        }
        
        public bool HasOnboardingProcess()
        {
            if (onboardingProviders == null) return false;

            //Return true when at least one onboarding process is ready to be seen.
            return onboardingProviders.Any(o => o.IsReady());
        }
       
        public virtual void RegisterProviders(IApplicationContext context)
        {
            // With a missing context or missing settings, any earlier registration is kept
            // unchanged.
            if (context != null && context.Settings != null)
            {
                // Each call replaces the list with fresh providers, which resets any readiness a
                // provider had cached.
                onboardingProviders = new IOnboardingProcess[]
                {
                    new WelcomeOnboardingProvider(context),
                    new LongtimeAwayOnboardingProvider(context),
                    new TaskUpdateOnboardingProvider(context)
                };
            }
        }
    }
}
