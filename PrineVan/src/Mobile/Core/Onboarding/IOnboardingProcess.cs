/*
 * Describes onboarding flows and the screens they can show, and a process that reports its type
 * and whether it is ready, lists its screens and marks itself complete.
 */
using System;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Onboarding
{
    [Flags]
    public enum OnboardingProcess
    {
        None = 0,
        Welcome = 1,
        LongTimeAway = 2,
        AuditUpdate = 3,
        TaskUpdate = 4,
    }

    public enum OnboardingScreen
    {
        WelcomeToPrineVan,
        Welcome_EHSAccelerated,
        Welcome_NoConnection,

        LongTimeAway,

        AuditUpdate_1,
        AuditDataCollection_1,

        TaskUpdate_1,

        TextReminder,
        Alerts,
        Calendar,
        ReceiveSms,
        LocationAlways,
        LocationWhenInUse,

        /// <summary>
        /// Welcome is another name for WelcomeToPrineVan, and both are 0, so a switch cannot list
        /// both and ToString may print either name.
        /// </summary>
        Welcome = WelcomeToPrineVan,
    }

    public interface IOnboardingProcess
    {
        OnboardingProcess Type { get; }

        void CompleteOnboarding();

        bool IsReady();

        IEnumerable<OnboardingScreen> Screens { get; }
    }
}
