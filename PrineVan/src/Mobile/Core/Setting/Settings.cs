/*
 * String keys for stored settings, split into Application settings and Context settings; callers
 * look values up by these strings, so changing a value points at a different stored entry than
 * before.
 */
namespace PrineVan.Mobile.Core.Setting
{
    public static class Settings
    {
        public static class Application
        {
            public const string LastPartnerID = "LastPartnerID";

            public const string LastUserName = "LastUserName";

            public const string DiagnosticMode = "DiagnosticMode";

            public const string PersistUsageLogTypeThreshold = "PersistUsageLogTypeThreshold";
        }

        /// <summary>
        /// Context settings cover sync and connection, push notifications, locations, onboarding,
        /// date and time formats, webpart data, the endpoint, configuration and database versions,
        /// activity, checklists and database encryption.
        /// </summary>
        public static class Context
        {
            public const string SyncOnWifi = "SyncOnWifi";

            public const string LastConnected = "LastConnected";

            public const string AllowPushNotifications = "AllowPushNotifications";

            public const string PrimaryLocation = "PrimaryLocation";

            public const string LastUsedLocationId = "LastUsedLocationId";

            public const string OnboardingComplete = "OnboardingComplete";

            public const string DateFormat = "DateFormat";

            public const string TimeFormat = "TimeFormat";

            public const string ActivityWebpartData = "ActivityWebpartData";

            public const string LastActivityWebpartDataRequest = "LastActivityWebpartDataRequest";

            public const string EndpointUrl = "EndpointUrl";

            public const string ConfigurationVersionLastChecked = "ConfigurationVersionLastChecked";

            public const string ConfigurationVersionNextCheck = "ConfigurationVersionNextCheck";

            public const string SQLiteDatabaseVersion = "SQLiteDatabaseVersion";

            public const string LastActivity = "LastActivity";

            // Checklist settings
            public const string MyChecklistIds = "MyChecklistIds";

            public const string LastUsedMyChecklistLocationId = "LastUsedMyChecklistLocationId";

            /// <summary>
            /// A format string rather than a key: fill it with an id, for example
            /// string.Format(LastUsedChecklistIdFormat, 42) gives "LastUsedChecklistId_42", one key
            /// per checklist id.
            /// </summary>
            public const string LastUsedChecklistIdFormat = "LastUsedChecklistId_{0}";

            /// <summary>
            /// The stored key is this value, "HasSeenModuleUpdates", not the constant's name.
            /// </summary>
            public const string HasSeenModuleUpdate = "HasSeenModuleUpdates";

            public const string DatabaseEncryptionFailure = "DatabaseEncryptionFailure";

            public const string DatabaseIsEncrypted = "DatabaseIsEncrypted";
        }
    }
}
