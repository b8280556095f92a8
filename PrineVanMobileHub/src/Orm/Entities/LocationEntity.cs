/*
 * Stores configuration "Location" records in the SQLite "location" table, keyed by the
 * configuration id, with a nullable parent id that links locations into a hierarchy.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
    [ConfigurationModel("Location")]
    [Table("location")]
    public sealed class LocationEntity : EntityBase
    {
        /// <summary>
        /// Not auto-incremented, so each row keeps the id from configuration; the ancestor walk
        /// fetches parents by this key through GetSingle.
        /// </summary>
        [ConfigurationField("Id"), PrimaryKey]
        public int LocationId { get; set; }

        [ConfigurationField("Code"), MaxLength(50)]
        public string Code { get; set; }

        /// <summary>
        /// NOCASE makes comparisons and sorting on the title ignore ASCII case.
        /// </summary>
        [ConfigurationField("Title"), MaxLength(255), Collation("NOCASE")]
        public string Location { get; set; }

        [ConfigurationField("Level")]
        public int Level { get; set; }

        [ConfigurationField("Active")]
        public bool Active { get; set; }

        [ConfigurationField("Archived")]
        public bool Archived { get; set; }

        /// <summary>
        /// Null marks a root location and ends the ancestor walk in FilterChecklistsByLocation. The
        /// index supports lookups by parent.
        /// </summary>
        [ConfigurationRelationship("Parent"), Indexed]
        public int? ParentId { get; set; }
    }
}
