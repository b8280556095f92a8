/*
 * Uploads one stored log entry to the "logentry" endpoint and removes it locally once the server
 * reports it created. The constructor loads the entry by the integer id held in the command
 * parameters, and ExecuteCommand fails early when none was found. GetRequestData copies the
 * severity, date, title and description into the request. TryHandleResponse deletes the local
 * entry on 201 Created.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using System.Net;
using System.Threading;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class LogEntityPushDataSyncCommandHandler
        :
        BaseNetworkingCommandHandler<LogEntry>
    {
        /// <summary>
        /// Null when the parameters are empty, are not an integer, or name no stored entry.
        /// </summary>
        protected LogEntity LogEntry { get; private set; }

        protected override string TargetEndpoint
        {
            get
            {
                return "logentry";
            }
        }
        
        [InjectConstructor]
        public LogEntityPushDataSyncCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
            int entryId;
            if (!string.IsNullOrEmpty(command.Parameters) && int.TryParse(command.Parameters, out entryId))
            {
                LogEntry = Repository.GetSingle<LogEntity, int>(entryId);
            }
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken token)
        {
            if (LogEntry == null)
            {
                // No work to do, as the log entry doesn't exist; 
                // this may occur if log entry is added, uploaded, and then deleted before a new attempt is made to upload the data.
                return CommandHandlerResult.Failed;
            }

            return base.ExecuteCommand(token);
        }

        protected override LogEntry GetRequestData()
        {
            if (LogEntry != null)
            {
                // Only these four fields are sent; the local entity's id is not part of the
                // request.
                return new LogEntry()
                {
                    Severity = LogEntry.Severity,
                    EventDate = LogEntry.EventDate,
                    Title = LogEntry.Title,
                    Description = LogEntry.Description
                };
            }

            return null;
        }

        protected override bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
            if (LogEntry != null)
            {
                // Only 201 Created is handled here. A 200 OK or any other status goes to the base
                // handling and leaves the entry stored.
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    // After this deletion, a later run of the same command finds no entry in its
                    // constructor and ends in Failed at ExecuteCommand.
                    LogEntry.Delete();
                    result = CommandHandlerResult.Success;
                    return true;
                }
            }

            return base.TryHandleResponse(response, out result);
        }
    }
}
