/*
 * Maps legacy event rows in the "RecordEventEntity_v1" table and converts each one into a current
 * Entity.RecordEventEntity. MigrateData keeps the event id, record id and date, and replaces the
 * title with a localized string chosen from the status the event moved to. The new row is saved
 * before it is returned.
 */
using System;
using PrineVan.Mobile.Core.I18n;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1 {

    /// <summary>
    /// The RecordEventEntity SQLite entity.
    /// Inserts can be done anywhere beyond here.
    /// Updates must follow this pattern: Record, RecordEvent, RecordData.
    /// </summary>
    [Table("RecordEventEntity_v1")]
    public class RecordEventEntity : EntityBase, IMigratableEntity<Entity.RecordEventEntity> {

        [PrimaryKey, AutoIncrement]
        public int EventId {
            get;
            set;
        }

        [Indexed]
        public int RecordId {
            get;
            set;
        }

        [Indexed]
        public DateTime EventDate {
            get;
            set;
        }

        public int? FromStatus {
            get;
            set;
        }

        public int? ToStatus {
            get;
            set;
        }

        public string Title {
            get;
            set;
        }

        #region data migration

        public Entity.RecordEventEntity MigrateData() {
            string migratedTitle = this.Title;
            // When ToStatus is null, or is a status not listed below, the stored title is kept;
            // for example, a ToStatus of (int)RecordStatus.Submitted gives the
            // "Record_Status_Uploaded" string.
            if ( this.ToStatus != null ) {
                switch ( (RecordStatus) this.ToStatus.Value ) {
                    case RecordStatus.Draft:
                    case RecordStatus.Updated:
                    case RecordStatus.ParentDraft:
                        migratedTitle = ApplicationStringProvider.GetString( "Record_Event_Saved" );
                        break;
                    case RecordStatus.Synced:
                    case RecordStatus.Submitted:
                    case RecordStatus.ParentSubmitted:
                        migratedTitle = ApplicationStringProvider.GetString( "Record_Status_Uploaded" );
                        break;
                }
            }
            // FromStatus and ToStatus are not carried into the new event; only the resulting title
            // reflects them.
            var newEntity = new Entity.RecordEventEntity {
                EventId = this.EventId,
                RecordId = this.RecordId,
                Title = migratedTitle,
                EventDate = this.EventDate
            };
            newEntity.Save();
            return newEntity;
        }

        #endregion
    }
}
