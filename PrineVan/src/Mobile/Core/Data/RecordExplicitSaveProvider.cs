using PrineVan.Mobile.Core.Snapshot;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Controller;
using System.Linq;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue;

namespace PrineVan.Mobile.Core.Data
{
    public class RecordExplicitSaveProvider : IExplicitSaveProvider
    {
        private ISubmitEntityController<RecordEntity> submitController;
        private IRecordSnapshotProvider snapshotProvider;

        public RecordExplicitSaveProvider(ISubmitEntityController<RecordEntity> submitEntityController, IRecordSnapshotProvider snapshotProvider)
        {
            submitController = submitEntityController;
            this.snapshotProvider = snapshotProvider;
        }

        public bool Save()
        {
            // The entity and the dirty check are read before Save, because Save may clear the
            // dirty state that decides whether a snapshot is needed.
            var entity = submitController.Entity;
            var hasDataToSubmit = submitController.HasDataToSubmit();
            submitController.Validate();
			if (submitController.Save())
            {
                // If the record is already in a workflow entity state, and something is dirty,
                // we take a record snapshot for the new data and overwrite the Sync Data.

                // ONLY if something is actually dirty. Otherwise if the record has no data, we will still capture a snapshot
                // This was an issue when a workflow was on this record, an audit delta record.
                if ((entity != null) && 
                    (entity.WorkflowEntityStateName != "Draft") &&
                    hasDataToSubmit)
                {
                    // A null snapshot skips the merge and the push, leaving only the plain save.
                    var newSnapshot = snapshotProvider.TakeSnapshot(entity);
                    if (newSnapshot != null)
                    {
                        // Working data is folded into the sync copy and then emptied, so the
                        // pushed snapshot and the stored sync data agree and later edits start
                        // from a blank layer.
                        entity.SyncRecordData = entity.MergeData(DataTarget.Data | DataTarget.SyncData);
                        entity.RecordData = new System.Collections.Generic.Dictionary<string, object>();

                        // Relationships and attachments are committed before entity.Save so the
                        // whole record state is settled before the push command is queued.
                        MergeRelationshipsForRecord(entity);

                        CommitAttachments(entity);

                        entity.Save();

                        // Refetch after saving so the controller holds the stored state rather
                        // than the instance it had before the merge.
                        submitController.RefetchEntity();

                        int commandId;
                        var pushRecordCommand = new PushRecordCommand(newSnapshot, entity.WorkflowEntityStateName);

                        // The command id is not used here; registering only queues the push of
                        // this snapshot with the current workflow state.
                        CommandRegistrar.RegisterCommand(pushRecordCommand, out commandId);
                    }

                }

                  
                // Returns true whenever the controller save succeeds, whether or not a snapshot
                // was taken.
                return true;
            }

            return false;
        }

        internal void MergeRelationshipsForRecord(RecordEntity record)
        {
            var relationships = RelationshipUtilities.GetRelationships(EntityParentUtilities.GetParentType<RecordEntity>(), record.RecordId);
            MergeRelationshipsRecursive(relationships);
        }

        private void MergeRelationships(RelationshipEntity parentRelationship)
        {
            var relationships = RelationshipUtilities.GetRelationships(EntityParentUtilities.GetParentType<RelationshipEntity>(), parentRelationship.RelationshipId);
            MergeRelationshipsRecursive(relationships);
        }

        /// <summary>
        /// Depth first: each merged relationship then merges its own child relationships. Children
        /// of a skipped relationship are never visited.
        /// </summary>
        private void MergeRelationshipsRecursive(System.Collections.Generic.IEnumerable<RelationshipEntity> relationships)
        {
            
            // Only merge those relationships that meet the following requirements
            // being submittable (validation turns to true)
            // or having previously been submitted at least once (sync id has value)
            // for this record-level save
            foreach (var r in relationships
                .Where(r => 
                    r.Valid || 
                    r.SyncId != null))
            {
                // Clearing Dirty and emptying RelationshipData mirrors the record merge, so the
                // sync data becomes the only copy.
                r.Dirty = false;
                r.SyncRelationshipData = r.MergeData(DataTarget.Data | DataTarget.SyncData);
                r.RelationshipData = new System.Collections.Generic.Dictionary<string, object>();

                r.Save();

                MergeRelationships(r);
            }
        }

        /// <summary>
        /// Applies pending active-state edits to attachments under this record; attachments with
        /// neither EditActive nor Dirty are not loaded.
        /// </summary>
        internal void CommitAttachments(RecordEntity record)
        {
			var attachments = Repository.GetCollection<AttachmentEntity>(
					new EntityPredicateExpression<AttachmentEntity> (a => a.RootParentType == EntityParentUtilities.GetParentType<RecordEntity> () && a.RootParentId == record.RecordId),
                    new EntityPredicateExpression<AttachmentEntity> (a => a.EditActive != null || a.Dirty));

            foreach (var a in attachments)
            {
                if (a.EditActive != null)
                {
                    // EditActive holds a pending change; it is applied to Active and then cleared
                    // so it is applied only once.
                    a.Active = (bool)a.EditActive;
                    a.EditActive = null;
                }

                a.Dirty = false;

                a.Save();
            }
        }
    }
}
