using System.Collections.Generic;
using System.Linq;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1
{
    /// <summary>
    /// Version 1 rows live in their own table so they can be read alongside the current
    /// relationship table during migration.
    /// </summary>
    [TableAttribute("RelationshipEntity_v1")]
    public class RelationshipEntity : EntityBase, IMigratableEntity<Entity.RelationshipEntity>
    {
        #region Properties

        [PrimaryKey, AutoIncrement]
        public int RelationshipId { get; set; }

        /// <summary>
        /// RecordId and Name form one composite index, RecordId first, so lookups by record alone
        /// can use it too.
        /// </summary>
        [Indexed("RecordId_Name", 1)]
        public int RecordId { get; set; }

        [Indexed("RecordId_Name", 2)]
        public string Name { get; set; }

        [Indexed]
        public string EntityName { get; set; }

        /// <summary>
        /// SQLite stores only this JSON column; reading or writing it converts to and from
        /// RelationshipData.
        /// </summary>
        public string SerializedRelationshipData
        {
            get { return RelationshipData.ToJsonString(); }
            set { RelationshipData = value.FromJsonToRecord(); }
        }

        /// <summary>
        /// Ignored by SQLite so the dictionary is persisted only through
        /// SerializedRelationshipData.
        /// </summary>
        [Ignore]
        public IDictionary<string, object> RelationshipData { get; set; }
        #endregion

        #region IMigratableEntity Members
        
        /// <summary>
        /// Migrate data from a version 1 relationship to a version 2 relationship
        /// </summary>
        /// <returns></returns>
        public Entity.RelationshipEntity MigrateData()
        {
            // The relationship id is carried over unchanged, so references to it stay valid after
            // migration.
            Entity.RelationshipEntity relationship = new Entity.RelationshipEntity
            {
                RelationshipId = RelationshipId,

                ParentType = EntityParentUtilities.GetParentType<RecordEntity>(),
                ParentId = RecordId, // v1 data will map to a top level parent. We can assume that most of its relationships will POINT at that parent
                RootParentType = EntityParentUtilities.GetParentType<RecordEntity>(),
                RootParentId = RecordId, // v1 data will map to a top level parent. We can assume that most of its relationships will POINT at that parent

                RelationshipEntityName = EntityName,
                RelationshipName = Name,

                // The Edit and Sync Relationship data will start blank
                EditRelationshipData = new Dictionary<string, object>(),
                SyncRelationshipData = new Dictionary<string, object>(),

                // Some of our Relationship List fields have IDs in the RelationshipData. Before, these IDs were never updated.
                RelationshipData = MigrateRelationshipData(RelationshipData),

                // These system values are always true
                Active = true,
                Dirty = false,
                Valid = true
            };

            // The migrated entity is saved here, so calling MigrateData twice saves twice.
            relationship.Save();

            return relationship;
        }

        /// <summary>
        /// Returns a new dictionary without the excluded keys; a null input gives an empty
        /// dictionary, never null.
        /// </summary>
        private static IDictionary<string, object> MigrateRelationshipData(IDictionary<string, object> existingData)
        {
            IDictionary<string, object> migratedData = new Dictionary<string, object>();

            // Key match is exact and case-sensitive, so "witness" would be kept.
            IEnumerable<string> excludedValues = new List<string>
            {
                "ActionPersonResponsible",
                "Witness",
                "Involved"
            };

            // Migrate the Record Data by excluding any unwanted IDs
            if (existingData != null)
            {
                foreach (KeyValuePair<string, object> pair in existingData)
                {
                    if (!excludedValues.Contains(pair.Key))
                        migratedData.Add(pair);
                }
            }
            
            return migratedData;
        }


        #endregion
    }
}
