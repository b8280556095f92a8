using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Core.Onboarding.Providers
{
    /// <summary>
    /// Onboarding featurette that handles Task update specific information / Populated business rules must specify that the right validations are correct before allowing
    /// </summary>
    internal class TaskUpdateOnboardingProvider : IOnboardingProcess
    {
        private IApplicationContext context;

        public OnboardingProcess Type => OnboardingProcess.TaskUpdate;

        public TaskUpdateOnboardingProvider(IApplicationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Screens to show when task update specific information is provided
        /// </summary>
        public IEnumerable<OnboardingScreen> Screens => GetScreens();

        public void CompleteOnboarding()
        {
            // Seen screens are kept as a comma-separated list of screen ids that is shared with
            // the other module-update providers.
            var completedScreenIds = context.Settings.GetTextValue("HasSeenModuleUpdates").ToIntegerCollection();

            // The id is appended without checking for it first, so completing twice stores it
            // twice, for example "5,5".
            completedScreenIds = completedScreenIds.Concat(new[] { (int)OnboardingScreen.TaskUpdate_1 });

            context.Settings.SetTextValue("HasSeenModuleUpdates", string.Join(",", completedScreenIds));
        }
        
        /// <summary>
        /// Ready only while the Task module exists and the first task-update screen has not been
        /// recorded as seen.
        /// </summary>
        public bool IsReady()
        {
            //Pull Completed onboarding screens
            var completedScreenIds = context.Settings.GetTextValue("HasSeenModuleUpdates").ToIntegerCollection();

            //Ready when application has task module/ and screen1 hasn't been completed.
            return ApplicationConfigurationUtilities.HasModule(ApplicationModules.Task) && !completedScreenIds.Contains((int)OnboardingScreen.TaskUpdate_1);
        }

        private IEnumerable<OnboardingScreen> GetScreens()
        {
            //If there's Task:
            //Onboarding Task update process / Audit information
            yield return OnboardingScreen.TaskUpdate_1;
            // The audit data collection screen is appended only when the Audit module is also
            // present.
            if (ApplicationConfigurationUtilities.HasModule(ApplicationModules.Audit))
            {
                yield return OnboardingScreen.AuditDataCollection_1;
            }
        }
    }
}
