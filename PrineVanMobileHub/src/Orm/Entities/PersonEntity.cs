/*
 * Maps a person record onto the SQLite table "person", keyed by a Guid, and pairs each column with
 * a named configuration field.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
    [ConfigurationModel("Person")]
    [Table("person")]
    public sealed class PersonEntity : EntityBase
    {
        /// <summary>
        /// The Guid key is not generated here; the value set on the object is the one stored.
        /// </summary>
        [ConfigurationField("Id"), PrimaryKey]
        public Guid PersonId { get; set; }

        /// <summary>
        /// NOCASE makes SQLite compare display names without regard to case.
        /// </summary>
        [ConfigurationField("Display Name"), Collation("NOCASE"), MaxLength(255)]
        public string DisplayName { get; set; }

        [ConfigurationField("Email"), MaxLength(255)]
        public string Email { get; set; }

        [ConfigurationField("User Name")]
        public string UserName { get; set; }

        [ConfigurationField("Active")]
        public bool Active { get; set; }

        [ConfigurationField("Archived")]
        public bool Archived { get; set; }
    }
}
