/*
 * Resolves queued networking commands to handler objects. The queue passes a registered command
 * and the application, and on a matched type name gets back a newly built handler. Each handler
 * constructor reads the command's stored parameters, so a lookup alone can read from storage.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    /// <summary>
    /// Maps a command type name to its networking handler. Unknown or empty types yield false, so
    /// another provider may claim them.
    /// </summary>
    public class NetworkCommandHandlerProvider : ICommandHandlerProvider
    {
        #region ICommandHandlerProvider Implementation

        /// <summary>
        /// A new handler is built on each call, and nothing is cached, so repeated lookups for the
        /// same command give separate instances.
        /// </summary>
        public bool TryGetCommandHandler(IRegisteredCommand command, IApplication application, out ICommandHandler handler)
        {
			if (command == null || string.IsNullOrEmpty (command.CommandType)) 
			{
				handler = null;
				return false;
			}

			// The type strings must match the names stored with the queued commands exactly. An
			// unmatched name falls through to false.
			switch (command.CommandType) 
			{
                // Each case passes the command through an as cast, which yields null for anything
                // that is not a CommandEntity. The constructors read its Parameters, so only
                // CommandEntity instances should reach these branches. The match is ordinal and
                // case-sensitive, so "pushRecordCommand" returns false.
                case "PushRecordCommand":
                    handler = new PushRecordCommandHander(command as CommandEntity, application);
                    return true;
				case "PullRecordCommand":
					handler = new PullRecordCommandHandler (command as CommandEntity, application);
					return true;
                case "PullResponsibilitiesCommand":
                    handler = new PullResponsibilitiesCommandHandler(command as CommandEntity, application);
                    return true;
                case "HasConfigurationUpdatedCommand":
                    handler = new ConfigurationUpdatedCommandHandler(command as CommandEntity, application);
                    return true;
                case "MessageEntityPushDataSyncCommand":
                    handler = new MessageEntityPushDataSyncCommandHandler(command as CommandEntity, application);
                    return true;
                // For example, Parameters "42" gives a handler that loads log entry 42 when it is
                // built.
                case "LogEntityPushDataSyncCommand":
                    handler = new LogEntityPushDataSyncCommandHandler(command as CommandEntity, application);
                    return true;
                case "StatisticEntityPushDataSyncCommand":
                    handler = new StatisticEntityPushDataSyncCommandHandler(command as CommandEntity, application);
                    return true;
                case "AttachmentEntityPushDataSyncCommand":
                    handler = new AttachmentEntityPushDataSyncCommandHandler(command as CommandEntity, application);
                    return true;
                case "ChecklistEntityDownloadCommand":
                    handler = new ChecklistEntityDownloadCommandHandler(command as CommandEntity, application);
                    return true;
            }

			// Only unmatched names reach here. The out parameter must still be set before
			// returning false.
			handler = null;
            return false;
        }

        #endregion        
    }
}
