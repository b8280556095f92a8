using System;
using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Setting;
using System.Linq;

namespace PrineVan.Mobile.Core.Onboarding.Providers
{
    /// <summary>
    /// Onboarding featurette that handles audit specific information / Populated business rules must specify that the right validations are correct before allowing
    /// </summary>
    public class AuditUpdateOnboardingProvider : IOnboardingProcess
    {
        private IApplicationContext context;

        public OnboardingProcess Type => OnboardingProcess.AuditUpdate;

        public AuditUpdateOnboardingProvider(IApplicationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Screens to show when audit specific information is provided
        /// </summary>
        public IEnumerable<OnboardingScreen> Screens => GetScreens();

        /// <summary>
        /// Appends to the same shared seen-screen list, so the Task and Audit entries sit together
        /// in one setting.
        /// </summary>
        public void CompleteOnboarding()
        {
            var completedScreenIds = context.Settings.GetTextValue("HasSeenModuleUpdates").ToIntegerCollection();

            // Duplicates are not removed, just as in the task provider.
            completedScreenIds = completedScreenIds.Concat(new[] { (int)OnboardingScreen.AuditUpdate_1 });
            
            context.Settings.SetTextValue("HasSeenModuleUpdates", string.Join(",", completedScreenIds));
		}
        
        /// <summary>
        /// Ready only with the Audit module present and before the first audit-update screen has
        /// been seen.
        /// </summary>
        public bool IsReady()
        {
            //Pull Completed onboarding screens
            var completedScreenIds = context.Settings.GetTextValue("HasSeenModuleUpdates").ToIntegerCollection();

            //Ready when application has audit module/ and screen1 hasn't been completed.
            return ApplicationConfigurationUtilities.HasModule(ApplicationModules.Audit) && !completedScreenIds.Contains((int)OnboardingScreen.AuditUpdate_1);
        }

        private IEnumerable<OnboardingScreen> GetScreens()
        {
            yield return OnboardingScreen.AuditUpdate_1;
            yield return OnboardingScreen.AuditDataCollection_1;
        }
    }
}
