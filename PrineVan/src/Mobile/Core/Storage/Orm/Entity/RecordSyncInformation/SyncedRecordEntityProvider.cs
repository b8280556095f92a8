/*
 * Finds the local record that corresponds to a raw sync information string for a workflow entity
 * name. TryGetRecord looks up the workflow entity and picks a strategy by its model group. Task
 * entities parse the string as TaskSyncInformation JSON and try the task id, then the parent id
 * together with the exact raw string. Every path falls back to reading the string as an integer
 * sync id. Each lookup also requires WorkflowEntityName to match, and a failed lookup always
 * returns false with a null record.
 */
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation {
    /// <summary>
    /// Gets a synced record entity from a raw sync information string.
    /// </summary>
    public class SyncedRecordEntityProvider: ISyncedRecordEntityProvider {

        /// <summary>
        /// An empty or null entity name or sync string, or an entity name unknown to the workflow
        /// provider, yields false and a null record without any query.
        /// </summary>
        public bool TryGetRecord( string entityName, string syncInformation, out RecordEntity record ) {
            if( !string.IsNullOrEmpty( entityName ) && !string.IsNullOrEmpty( syncInformation ) ) {
                var entity = WorkflowProvider.Current.GetWorkflowEntity( entityName );
                if ( entity != null ) {
                    // Only the Task group takes the JSON path; every other group treats the string
                    // as a plain integer sync id.
                    switch ( entity.GetWorkflowModelGroup() ) {
                        case WorkflowModelGroup.Task:
                            return TryGetRecordByTaskSyncInformation( entityName, syncInformation, out record );
                        default:
                            return TryGetRecordBySyncId( entityName, syncInformation, out record );
                    }
                }
            }
            record = null;
            return false;
        }

        /// <summary>
        /// For example, "42" matches a record with SyncId 42 and the same WorkflowEntityName; a
        /// non-numeric string such as JSON, or no matching row, returns false.
        /// </summary>
        internal virtual bool TryGetRecordBySyncId( string entityName, string syncInformation, out RecordEntity record ) {
            int intId;
            if( int.TryParse( syncInformation, out intId ) ) {
                record = Repository.GetSingle<RecordEntity>( new IEntityPredicateExpression[] {
                    new EntityPredicateExpression<RecordEntity>( r => r.SyncId == intId ),
                    new EntityPredicateExpression<RecordEntity>( r => r.WorkflowEntityName == entityName ) } );
                if( record != null ) {
                    return true;
                }
            }
            record = null;
            return false;
        }

        internal virtual bool TryGetRecordByTaskSyncInformation( string entityName, string syncInformation, out RecordEntity record ) {
            // GetSyncInformation returns null for a string that cannot be deserialized, which
            // skips both task lookups and goes straight to the integer fallback.
            TaskSyncInformation taskSyncInfo = RecordEntityUtilities.GetSyncInformation<TaskSyncInformation>( syncInformation );
            if ( taskSyncInfo != null ) {
                if( taskSyncInfo.Id.HasValue ) {
                    // Tests to see if record already exists with TaskSyncInformation.Id and matching SyncId.
                    record = Repository.GetSingle<RecordEntity>( new IEntityPredicateExpression[] {
                        new EntityPredicateExpression<RecordEntity>( r => r.SyncId == taskSyncInfo.Id.Value ),
                        new EntityPredicateExpression<RecordEntity>( r => r.WorkflowEntityName == entityName ) } );
                    if( record != null ) {
                        return true;
                    }
                }
                // This step also requires RawSyncInformation to equal the whole input string. For
                // example, JSON with ParentId 7 matches only a record with SyncId 7 that was
                // stored with identical raw text.
                if( taskSyncInfo.ParentId.HasValue ) {
                    // Tests to see if record already exists with TaskSyncInformation.ParentId and matching RawSyncInformation.
                    record = Repository.GetSingle<RecordEntity>( new IEntityPredicateExpression[] {
                        new EntityPredicateExpression<RecordEntity>( r => r.SyncId == taskSyncInfo.ParentId.Value ),
                        new EntityPredicateExpression<RecordEntity>( r => r.RawSyncInformation == syncInformation ),
                        new EntityPredicateExpression<RecordEntity>( r => r.WorkflowEntityName == entityName ) } );
                    if( record != null ) {
                        return true;
                    }
                }
            }
            // Reached when both task lookups miss; JSON input fails int.TryParse here, so in that
            // case the result is false.
            return TryGetRecordBySyncId( entityName, syncInformation, out record );
        }
    }
}
