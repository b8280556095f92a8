/*
 * Maps legacy record rows stored in the "RecordEntity_v1" table and converts each row into a
 * current Entity.RecordEntity through MigrateData, which MigrationUtility.MigrateEntityStorage
 * calls once per row. The record's field dictionary lives in memory as RecordData and is stored as
 * JSON in SerializedRecordData. Conversion keeps the identifiers, turns the numeric status into a
 * workflow state name and removes deprecated data fields before saving the new row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1 {

    /// <summary>
    /// The RecordEntity SQLite entity.
    /// Inserts can be done anywhere beyond here.
    /// Updates must follow this pattern: Record, RecordEvent, RecordData.
    /// </summary>
    [Table("RecordEntity_v1")]
    public class RecordEntity : EntityBase, IMigratableEntity<Entity.RecordEntity> {

        [PrimaryKey, AutoIncrement]
        public int RecordId {
            get;
            set;
        }

        public string Title {
            get;
            set;
        }

        public string Category {
            get;
            set;
        }

        public string WorkflowStatus {
            get;
            set;
        }

        public string Form {
            get;
            set;
        }

        [Indexed]
        public int Status {
            get;
            set;
        }

        [Indexed]
        public DateTime? PrimaryDate {
            get;
            set;
        }

        [Indexed]
        public int? SyncId {
            get;
            set;
        }

        /// <summary>
        /// This is the stored column: reading serializes RecordData and writing parses the JSON
        /// back, so loading a row fills RecordData.
        /// </summary>
        public string SerializedRecordData {
            get { return this.RecordData.ToJsonString(); }
            set { this.RecordData = value.FromJsonToRecord(); }
        }

        /// <summary>
        /// Ignore keeps the dictionary out of the table; only its JSON form in SerializedRecordData
        /// is persisted.
        /// </summary>
        [Ignore]
        public IDictionary<string, object> RecordData {
            get;
            set;
        }

        #region data migration

        /// <summary>
        /// RecordId is carried over unchanged so that migrated events and files, which keep
        /// pointing at the same RecordId, still match their record.
        /// </summary>
        public Entity.RecordEntity MigrateData() {
            var newEntity = new Entity.RecordEntity {
                RecordId = RecordId,
                SyncId = SyncId,
                PrimaryDate = PrimaryDate,
                Title = Title,
                WorkflowEntityName = Category
            };
            // Only the Draft, Updated and ParentDraft statuses become "Draft"; any other value,
            // including Synced or Submitted, becomes "Dummy".
            newEntity.WorkflowEntityStateName = ( Status == (int) RecordStatus.Draft || Status == (int) RecordStatus.Updated || Status == (int) RecordStatus.ParentDraft ) ? "Draft" : "Dummy";
            newEntity.RecordData = MigrateRecordData( RecordData );
            // The new entity starts with empty edit and sync dictionaries and is marked active and
            // not dirty.
            newEntity.EditRecordData = new Dictionary<string, object>();
            newEntity.SyncRecordData = new Dictionary<string, object>();
            newEntity.Active = true;
            newEntity.SyncActive = true;
            newEntity.Dirty = false;
            newEntity.Save();
            return newEntity;
        }

        /// <summary>
        /// Copies every entry except the four listed keys; for example {Title, ReportedBy} yields
        /// only {Title}, and null input yields an empty dictionary.
        /// </summary>
        private static IDictionary<string, object> MigrateRecordData( IDictionary<string, object> existingData ) {
            IDictionary<string, object> migratedData = new Dictionary<string, object>();
            IEnumerable<string> deprecatedFields = new string[] { "ReportedBy", "ResponsibleInvestigation", "ResponsibleReview", "ResponsibleDetailed" };
            if ( existingData != null ) {
                foreach ( KeyValuePair<string, object> values in existingData ) {
                    if ( !deprecatedFields.Contains( values.Key ) ) {
                        migratedData.Add( values );
                    }
                }
            }
            return migratedData;
        }

        #endregion
    }
}
