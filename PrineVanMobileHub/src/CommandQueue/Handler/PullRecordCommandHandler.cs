/*
 * Downloads the server copy of one record from the "entitydata" endpoint while holding an
 * application record lock on it. The constructor converts the command parameters and looks up the
 * matching synced local record by entity name and identifier. While the application is locked,
 * IsReadyToExecute holds the command back if that record is locked from the Auto perspective.
 * OnPreExecute locks the record for the command handler, and OnExecuteComplete releases that lock.
 * The request carries either the stored sync-information values or the bare identifier. The parser
 * records a "Server Down" user-action event whenever its RecordSynced event fires.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class PullRecordCommandHandler
        :
        BaseNetworkingCommandHandler<EntityDataRequest, EntityDataResponse>
    {
        protected override string TargetEndpoint
        {
            get
            {
                return "entitydata";
            }
        }

        protected override IResponseParser<EntityDataResponse> ResponseParser
        {
            get
            {
                // A new parser and a new subscription are made on each read, so the handler is
                // attached only to the parser returned here.
                EntityDataResponseParser parser = new EntityDataResponseParser(Application);
                parser.RecordSynced += (object obj, RecordEntity target) => 
                {   
                    UserActions.RecordRecordEvent("Server Down", target);
                };
                return parser;
            }
        }

        /// <summary>
        /// When the conversion returns null, the handler is never ready and GetRequestData returns
        /// null.
        /// </summary>
        protected PullRecordCommand.Parameters Parameters { get; private set; }
        /// <summary>
        /// Stays null when no synced record matches the parameters; in that case no lock is taken
        /// or released.
        /// </summary>
        protected RecordEntity Record { get; private set; }

        [InjectConstructor]
        public PullRecordCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
            this.Parameters = PullRecordCommand.Parameters.Converter.GetParameters(command.Parameters);

            SyncedRecordEntityProvider provider = new SyncedRecordEntityProvider();
            RecordEntity record;
            if (this.Parameters != null)
            {
                if (provider.TryGetRecord(Parameters.EntityName, Parameters.EntityIdentifier, out record)
                    && record != null)
                {
                    this.Record = record;
                }
            }
        }

        protected override bool IsReadyToExecute()
        {
            // Without parameters, the handler is never ready.
            bool ready = base.IsReadyToExecute() && Parameters != null;

            // The lock check applies only while the application is locked and a local record
            // exists. Otherwise, base readiness and the parameters decide on their own.
            if (ready && Application.IsLocked() && Record != null)
            {
                // We can only execute if the application is not locked, for us; or if it is, the application is locked for us.
                ready = !ApplicationRecordLocker.Instance.IsLocked(Record.RecordId, Core.Storage.Orm.Entity.Cache.RecordLockPerspective.Auto);
            }
            return ready;
        }

        protected override void OnPreExecute()
        {
            if (Record != null)
            {
                // Paired with the Unlock in OnExecuteComplete, which makes the same Record check
                // and uses the same CommandHandler perspective.
                ApplicationRecordLocker.Instance.Lock(Record, Core.Storage.Orm.Entity.Cache.RecordLockPerspective.CommandHandler);
            }
        }

        protected override void OnExecuteComplete(CommandHandlerResult result)
        {
            if (Record != null)
            {
                // Unlock takes only the perspective and does not take the record.
                ApplicationRecordLocker.Instance.Unlock(Core.Storage.Orm.Entity.Cache.RecordLockPerspective.CommandHandler);
            }
        }

        protected override EntityDataRequest GetRequestData()
        {
            if (Parameters != null)
            {
                IDictionary<string, object> syncInfoValues;
                // When stored sync information exists and is non-empty, it replaces the single
                // identifier with a set of identifier values.
                if (RecordEntityUtilities.TryGetSyncInformationValues(Parameters.EntityIdentifier, out syncInfoValues)
                    && syncInfoValues != null && syncInfoValues.Any())
                {
                    return new EntityDataRequest()
                    {
                        EntityName = Parameters.EntityName,
                        EntityIdentifiers = syncInfoValues
                    };
                }

                // Fallback used when no sync information exists or it is empty.
                return new EntityDataRequest()
                {
                    EntityName = Parameters.EntityName,
                    EntityIdentifier = Parameters.EntityIdentifier
                };
            }

            return null;
        }
    }
}
