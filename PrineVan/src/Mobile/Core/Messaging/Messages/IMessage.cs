/*
 * Defines a named message with text content, plus the fixed names that messages use for record
 * changes, data sync, configuration updates, webpart data, form navigation and command progress.
 */
namespace PrineVan.Mobile.Core.Messaging.Messages
{
    public interface IMessage
    {
        string Name { get; }

        string MessageContent { get; }
    }

    /// <summary>
    /// Each constant's value equals its name, so code comparing IMessage.Name against these strings
    /// must use the same values; changing a value breaks matching with code that uses the literal.
    /// </summary>
    public static class Messages
    {
        public const string RecordSubmitted = "RecordSubmitted";
        public const string DraftRecordSaved = "DraftRecordSaved";
        public const string DraftRecordDeleted = "DraftRecordDeleted";
        public const string RecordUploaded = "RecordUploaded";

        public const string DataSyncComplete = "DataSyncComplete";

        public const string ConfigurationUpdateFound = "ConfigurationUpdateFound";

        public const string ActivityWebpartDataUpdated = "ActivityWebpartDataUpdated";

        /// <summary>
        /// Form navigation messages: a general interface change, and moves to the next or the
        /// previous screen.
        /// </summary>
        public const string FormUserInterfaceChange = "FormUserInterfaceChange";
        public const string FormUserInterfaceShowNext = "FormUserInterfaceShowNext";
        public const string FormUserInterfaceShowPrevious = "FormUserInterfaceShowPrevious";

        /// <summary>
        /// Progress of a command: running, succeeded or failed.
        /// </summary>
        public const string CommandRunning = "CommandRunning";
        public const string CommandSucceeded = "CommandSucceeded";
        public const string CommandFailed = "CommandFailed";
    }
}
