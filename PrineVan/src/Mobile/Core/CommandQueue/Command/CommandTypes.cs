/*
 * String identifiers for kinds of queued command; IRegisteredCommand.CommandType holds one of
 * these to pick the CommandHandler that runs it. Each value equals its own constant name, so the
 * text and the code name read alike, and changing a value changes which handler a command reaches.
 * String and string here are the same type.
 */
namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    using System;

    public static class CommandTypes
    {
        public const String TestCommandType = "TestCommandType";
        public const String PushRecordCommand = "PushRecordCommand";
        public const String PullRecordCommand = "PullRecordCommand";
        public const string PullResponsibilitiesCommand = "PullResponsibilitiesCommand";
        public const string AttachmentEntityPushDataSyncCommand = "AttachmentEntityPushDataSyncCommand";
        public const String HasConfigurationUpdatedCommand = "HasConfigurationUpdatedCommand";
        public const string MessageEntityPushDataSyncCommand = "MessageEntityPushDataSyncCommand";
        public const string LogEntityPushDataSyncCommand = "LogEntityPushDataSyncCommand";
        public const string StatisticEntityPushDataSyncCommand = "StatisticEntityPushDataSyncCommand";
        public const string ChecklistEntityDownloadCommand = "ChecklistEntityDownloadCommand";
        public const String NewChecklistCommand = "NewChecklistCommand";
        public const String RemoveRecordCommand = "RemoveRecordCommand";
    }
}
