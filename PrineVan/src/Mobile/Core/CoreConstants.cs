namespace PrineVan.Mobile.Core
{
    /// <summary>
    /// The onboarding versions are compared against stored values. Raising one presumably shows
    /// that onboarding again.
    /// </summary>
    public class CoreConstants
    {
        public const string RECORD_DEFAULT_STATUS = "Draft";
        public const string RECORD_STATUS_DUMMY = "Dummy";

        /// <summary>
        /// The last onboarding version of the audit
        /// </summary>
        public const int LAST_AUDIT_ONBOARDING_VERSION = 1;

        /// <summary>
        /// The last onboarding version of the task
        /// </summary>
        public const int LAST_TASK_ONBOARDING_VERSION = 2;
    }
}
