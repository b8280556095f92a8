using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation;
using PrineVan.Platform.Configuration.Workflows;
using PrineVan.Platform.Configuration.Forms;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities {
    /// <summary>
    /// Collection of utility methods and extensions for the record entity.
    /// </summary>
    public static class RecordEntityUtilities {
        /// <summary>
        /// Returns string for the workflow title.
        /// </summary>
        public static string GetWorkflowTitleString( this RecordEntity record, bool plural = false ) {
            return ApplicationConfigurationUtilities.GetWorkflowTitleString( record.WorkflowEntityName, plural );
        }

        /// <summary>
        /// Gets the string representation of a workflow status.
        /// </summary>
        /// <param name="record">Record whose workflow state name is converted to a status string.</param>
        /// <returns></returns>
        public static string GetWorkflowStatusString( this RecordEntity record ) {
            // A record held by the foreground lock shows the updating string instead of its
            // workflow state, so the status reads as in progress while it is being changed.
            if( ApplicationRecordLocker.Instance.IsLocked( record.RecordId, RecordLockPerspective.Foreground ) ) {
                return ApplicationStringProvider.GetString( "Record_Status_Updating" );
            }
            return ApplicationConfigurationUtilities.GetWorkflowStatusString( record.WorkflowEntityName, record.WorkflowEntityStateName );
        }

        /// <summary>
        /// Returns a collection of IRecordGroupings representing the categories for records.
        /// </summary>
        public static IEnumerable<IRecordGrouping> GetCategoryCounts( IEnumerable<IForm> forms, IWorkflowProvider workflowProvider = null ) {
            List<IRecordGrouping> categoryList = new List<IRecordGrouping>();
            foreach( IForm form in forms ) {
                string entityName = form.Settings.EntityName;
                IRecordGrouping group = Data.RecordGrouping.RecordGroupingCreator.CreateRecordGrouping( entityName, workflowProvider ?? WorkflowProvider.Current );
                // Several forms can share one entity name; only the first grouping per
                // GroupIdentifier is kept, so each category appears once and in form order.
                if( !categoryList.Any( g => g.GroupIdentifier == group.GroupIdentifier ) ) {
                    categoryList.Add( group );
                }
            }
            return categoryList;
        }
        /// <summary>
        /// Gets the records sorted by its default sorting within the group.
        /// </summary>
        /// <param name="records"></param>
        /// <param name="modelGroup"></param>
        /// <returns></returns>
        public static IEnumerable<RecordEntity> ApplyDefaultSorting( this IEnumerable<RecordEntity> records, WorkflowModelGroup modelGroup ) {
            switch( modelGroup ) {
                case WorkflowModelGroup.Audit:
                    // Audits without a date sort as DateTime.MaxValue, so undated audits come
                    // first in the descending order; ties fall back to the newest RecordId.
                    return records.OrderByDescending( r => r.PrimaryDate ?? DateTime.MaxValue )
                        .ThenByDescending( r => r.RecordId );
                case WorkflowModelGroup.Task:
                    // Tasks without a date sort as DateTime.MinValue, so undated tasks come first
                    // in the ascending order, before the earliest due task.
                    return records.OrderBy( r => r.PrimaryDate ?? DateTime.MinValue )
                        .ThenBy( r => r.RecordId );
                case WorkflowModelGroup.Incident:
                default:
                    // Incidents and any other group are ordered by RecordId only, newest first.
                    return records.OrderByDescending( r => r.RecordId );
            }

        }

        /// <summary>
        /// Creates a new RecordEvent entity and marks it as a failure.
        /// </summary>
        /// <param name="record"></param>
        public static void LogSyncFailure( this RecordEntity record ) {
            // A null record is ignored and logs no event.
            if( record != null ) {
                RecordEventEntity recordEvent = new RecordEventEntity();
                recordEvent.RecordId = record.RecordId;
                recordEvent.EventDate = DateTime.UtcNow;
                recordEvent.Title = string.Format( ApplicationStringProvider.GetString( "Record_Sync_Failure_FormatString" ), record.GetWorkflowTitleString() );
                recordEvent.IsFailure = true;
                recordEvent.Save();
            }
        }

        /// <summary>
        /// Returns a sync information entity for a record (usually uses TSyncInformation if at all possible.).
        /// </summary>
        /// <typeparam name="TSyncInformation">Entity interface that contains sync information.</typeparam>
        /// <param name="record"></param>
        /// <returns></returns>
        public static TSyncInformation GetSyncInformation<TSyncInformation>( this RecordEntity record ) where TSyncInformation : IRecordSyncInformation, new() {
            // Returns default, which is null for class types, when the record is null or has no
            // raw sync information.
            if( record != null && !string.IsNullOrEmpty( record.RawSyncInformation ) ) {
                return GetSyncInformation<TSyncInformation>( record.RawSyncInformation );
            }
            return default( TSyncInformation );
        }
        /// <summary>
        /// Returns a sync information entity for a raw sync information string.
        /// </summary>
        /// <typeparam name="TSyncInformation">Entity interface that contains sync information</typeparam>
        /// <param name="rawSyncInformation">String containing the serialized sync info</param>
        public static TSyncInformation GetSyncInformation<TSyncInformation>( string rawSyncInformation ) where TSyncInformation : IRecordSyncInformation, new() {
            if( !string.IsNullOrEmpty( rawSyncInformation ) ) {
                try {
                    // Any parse failure is swallowed and default is returned, so callers must
                    // treat null as either absent or unreadable data.
                    TSyncInformation syncInfo = JsonConvert.DeserializeObject<TSyncInformation>( rawSyncInformation );
                    // The original string is kept so GetRawSyncInformation returns exactly what
                    // was stored rather than a reserialized form.
                    syncInfo.SetRawSyncInformation( rawSyncInformation );
                    return syncInfo;
                } catch( Exception ) {
                }
            }
            return default( TSyncInformation );
        }
        ///<summary>
        /// Returns a sync information entity for a raw sync information string.
        /// </summary>
        /// <remarks>This will attempt to turn a number into a <see cref="DefaultSyncInformation"/>, or if that fails attempt to deserialize it as json. </remarks>
        /// <param name="rawSyncInformation">String containing the serialized sync info</param>
        public static IRecordSyncInformation GetSyncInformation( string rawSyncInformation ) {
            if( !string.IsNullOrEmpty( rawSyncInformation ) ) {
                int syncId;
                // A plain integer is the older sync id format and is tried before JSON; for
                // example "42" becomes a DefaultSyncInformation with SyncId 42.
                if( int.TryParse( rawSyncInformation, out syncId ) ) {
                    return new DefaultSyncInformation { SyncId = syncId };
                }
                // Any other non-empty text is read as task JSON; null is returned when that also
                // fails.
                TaskSyncInformation taskSyncInformation = GetSyncInformation<TaskSyncInformation>( rawSyncInformation );
                if( taskSyncInformation != null ) {
                    return taskSyncInformation;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether the Record has been synced down.
        /// </summary>
        public static bool HasBeenSynced( this RecordEntity record ) {
            if( record != null ) {
                // Either a SyncId or any raw sync string counts as synced, so a record with only
                // JSON sync information still qualifies.
                return record.SyncId.HasValue || !String.IsNullOrEmpty( record.RawSyncInformation );
            }
            return false;
        }

        /// <summary>
        /// Attempts to retrieve the synced down values for the record.
        /// </summary>
        public static bool TryGetSyncInformationValues( this RecordEntity record, out IDictionary<string, object> values ) {
            if( record != null ) {
                return TryGetSyncInformationValues( record.RawSyncInformation, out values );
            }
            values = null;
            return false;
        }

        /// <summary>
        /// Gets whether a recurrence pattern is present for the Record.
        /// </summary>
        public static bool HasRecurrencePattern( this RecordEntity record ) {
            return ( record != null && record.SyncRecordData != null && record.SyncRecordData.ContainsKey( "RecurrencePattern" ) && !string.IsNullOrEmpty( record.SyncRecordData["RecurrencePattern"] as string ) );
        }

        /// <summary>
        /// Returns false and a null dictionary when the input is null, is not a JSON object, or
        /// fails to parse; entries with null values are dropped.
        /// </summary>
        public static bool TryGetSyncInformationValues( string rawSyncInformation, out IDictionary<string, object> values ) {
            values = null;
            if( rawSyncInformation != null ) {
                try {
                    // A JSON literal null deserializes to a null dictionary, and the Where call
                    // then throws, which the catch turns into false.
                    values = JsonConvert.DeserializeObject<IDictionary<string, object>>( rawSyncInformation )
                        .Where( v => v.Value != null ).ToDictionary( v => v.Key, v => v.Value );
                } catch( Exception ) {
                    values = null;
                }
            }
            return values != null;
        }
    }
}
