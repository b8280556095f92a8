/*
 * Maps legacy file rows in the "RecordFileEntity_v1" table and converts each one into an
 * AttachmentEntity saved under its record.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1 {
    /// <summary>
    /// The RecordFileEntity SQLite entity.
    /// Inserts can be done anywhere beyond here.
    /// Updates must follow this pattern: Record, RecordEvent, RecordData.
    /// </summary>
    [Table("RecordFileEntity_v1")]
    public class RecordFileEntity : EntityBase, IMigratableEntity<AttachmentEntity> {

        [PrimaryKey, AutoIncrement]
        public int FileId {
            get;
            set;
        }

        /// <summary>
        /// Composite index over RecordId first, then EntityName; the index name is used as written.
        /// </summary>
        [Indexed( "RecordId_EnitityName", 1 )]
        public int RecordId {
            get;
            set;
        }

        [Indexed( "RecordId_EnitityName", 2 )]
        public string EntityName {
            get;
            set;
        }

        public string FilePath {
            get;
            set;
        }

        [Indexed]
        public bool Submitted {
            get;
            set;
        }

        [Indexed]
        public int Status {
            get;
            set;
        }

        #region data migration

        /// <summary>
        /// Each legacy file becomes an attachment whose id is the old FileId and whose parent and
        /// root parent are both the record with RecordId, typed by the parent type computed for
        /// RecordEntity. Every migrated file is fixed as an "Image" attachment in the "Draft" state
        /// under the "File" relationship. It is active and edit-active and not dirty, with
        /// SyncActive left null. EntityName, Submitted and Status are not carried over.
        /// </summary>
        public AttachmentEntity MigrateData() {
            var newEntity = new AttachmentEntity {
                AttachmentId = FileId,
                FilePath = FilePath,
                FileName = AttachmentEntityUtilities.ParseFileName( FilePath ),
                ParentType = EntityParentUtilities.GetParentType<RecordEntity>(),
                ParentId = RecordId,
                RootParentType = EntityParentUtilities.GetParentType<RecordEntity>(),
                RootParentId = RecordId,
                RelationshipEntityName = "File",
                AttachmentType = "Image",
                WorkflowEntityStateName = "Draft",
                Active = true,
                EditActive = true,
                SyncActive = null,
                Dirty = false
            };
            newEntity.Save();
            return newEntity;
        }

        #endregion
    }
}
