/*
 * Uploads one stored statistic entry to the "statistic" endpoint and deletes it locally when the
 * server answers 201 Created. The constructor loads the entry by the integer id in the command
 * parameters. ExecuteCommand returns Failed before any network work when no entry was found.
 * GetRequestData copies the event date, name and context into the request.
 */
using System.Net;
using System.Threading;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

using PrineVan.Mobile.Core.CommandQueue.Handler;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class StatisticEntityPushDataSyncCommandHandler
        :
        BaseNetworkingCommandHandler<StatisticEntry>
    {
        /// <summary>
        /// Null when the parameters are empty, are not an integer, or name no stored entry.
        /// </summary>
        protected StatisticEntity StatisticEntry { get; private set; }

        protected override string TargetEndpoint
        {
            get
            {
                return "statistic";
            }
        }
        
        [InjectConstructor]
        public StatisticEntityPushDataSyncCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
            int entryId;
            if (!string.IsNullOrEmpty(command.Parameters) && int.TryParse(command.Parameters, out entryId))
            {
                StatisticEntry = Repository.GetSingle<StatisticEntity, int>(entryId);
            }
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken token)
        {
            if (StatisticEntry == null)
            {
                // No work to do, as statistic entry doesn't exist; 
                // this may occur if statistic entry is added, uploaded, and then deleted before a new attempt is made to upload the data.
                return CommandHandlerResult.Failed;
            }

            return base.ExecuteCommand(token);
        }

        protected override StatisticEntry GetRequestData()
        {
            if (StatisticEntry != null)
            {
                // Only these three fields are sent; the local entity's id is not included.
                return new StatisticEntry()
                {
                    EventDate = StatisticEntry.EventDate,
                    Name = StatisticEntry.Name,
                    Context = StatisticEntry.Context
                };
            }

            return null;
        }

        protected override bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
            if (StatisticEntry != null)
            {
                // Any status other than 201 Created goes to the base handling and leaves the entry
                // stored.
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    // After the deletion, a later run of the same command finds no entry and ends
                    // in Failed at ExecuteCommand.
                    StatisticEntry.Delete();
                    result = CommandHandlerResult.Success;
                    return true;
                }
            }

            return base.TryHandleResponse(response, out result);
        }
    }
}
