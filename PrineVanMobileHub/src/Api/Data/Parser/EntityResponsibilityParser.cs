/*
 * Reconciles the server's list of records this device is responsible for with the records stored
 * locally. TryParseResponse passes each item to TryParseResponsibility. That method skips items
 * whose local copy already carries the same version and otherwise queues a low-priority pull
 * command. It also queues a high-priority configuration check once per parser instance, tracked by
 * HasMadePullRecordRequest. Records seen in the list are marked on an update tracker, and each
 * record the tracker then reports as unaltered gets a high-priority remove command.
 */
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Tools;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Api.Data.Parser
{
    public class EntityResponsibilityParser : IResponseParser<IEnumerable<EntityResponsibility>>
    {
        protected IApplication Application { get; private set; }
        /// <summary>
        /// Stays true after the first pull on this instance, so later calls queue no further
        /// configuration checks.
        /// </summary>
        protected bool HasMadePullRecordRequest { get; private set; }

        public EntityResponsibilityParser(IApplication application) 
        {
            Application = application;
            HasMadePullRecordRequest = false;
        }

        /// <summary>
        /// The response must not be null, since it is enumerated directly. The method always
        /// returns true, whether or not single items failed.
        /// </summary>
        public bool TryParseResponse(IEnumerable<EntityResponsibility> response)
        {
            var updateTracker = GetUpdateTracker();
            foreach (var resposibilityItem in response)
            {
                RecordEntity record;
                if (TryParseResponsibility(resposibilityItem, out record))
                {
                    // A record is marked only when a local copy exists; an item with no local copy
                    // just gets its pull queued.
                    if (record != null)
                        updateTracker.MarkUpdated(record);
                }
            }

            foreach (var record in updateTracker.GetUnalteredEntities())
                RemoveRecord(record);

            return true;
        }

        /// <summary>
        /// Items that are null, lack an Id or have an empty EntityName are skipped and still return
        /// true. False is returned only when the entity name has no workflow entity.
        /// </summary>
        protected bool TryParseResponsibility(EntityResponsibility responsibility, out RecordEntity record)
        {
            record = null;

            if (responsibility != null && responsibility.Id != null && !String.IsNullOrEmpty(responsibility.EntityName))
            {
                var workflowEntity = WorkflowProvider.Current.GetWorkflowEntity(responsibility.EntityName);

                if (workflowEntity == null)
                    return false;

                string entityIdentifier = responsibility.Id.ToString();
                SyncedRecordEntityProvider recordEntityProvider = new SyncedRecordEntityProvider();

                // A local record with equal, non-null versions needs no pull. A record found with
                // a different version stays in the out parameter, so the caller marks it as
                // updated while its pull is queued.
                if (recordEntityProvider.TryGetRecord(responsibility.EntityName, entityIdentifier, out record) && record != null &&
                    responsibility.Version != null && record.SyncVersion == responsibility.Version)
                    return true;

                if (!HasMadePullRecordRequest)
                {
                    CommandRegistrar.RegisterCommand(new HasConfigurationUpdatedCommand(Application, true), Priority.High);
                }
                int pullSequence;
                CommandRegistrar.RegisterCommand(new PullRecordCommand(responsibility.EntityName, entityIdentifier, responsibility.Version), Priority.Low, true, out pullSequence);

                HasMadePullRecordRequest = true;
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null record; otherwise it queues removal by RecordId.
        /// </summary>
        protected bool RemoveRecord(RecordEntity record)
        {
            if (record != null)
            {
                CommandRegistrar.RegisterCommand(new RemoveRecordCommand(record.RecordId), Priority.High);
                return true;
            }

            return false;
        }

        protected IEntityUpdateTracker<RecordEntity> GetUpdateTracker()
        {
            // The first predicate matches records with a SyncId or raw sync information, and the
            // second matches records whose SyncActive is null or true.
            return new EntityUpdateTracker<RecordEntity>(
                new EntityPredicateExpression<RecordEntity>(r => r.SyncId != null || r.RawSyncInformation != null),
                new EntityPredicateExpression<RecordEntity>(r => r.SyncActive == null || r.SyncActive == true)
            );
        }
    }
}
