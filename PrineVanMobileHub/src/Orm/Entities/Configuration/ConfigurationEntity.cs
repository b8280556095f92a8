/*
 * Maps rows of the configuration table: an auto-incremented Id, a language code declared with a
 * maximum length of 8, a version with 32, and an ApplicableOn date.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities.Configuration
{
    [Table("configuration")]
    public sealed class ConfigurationEntity : EntityBase
    {
        [PrimaryKey, AutoIncrement]
        public Int32 Id { get; set; }

        [MaxLength(8)]
        public String LanguageCode { get; set; }

        [MaxLength(32)]
        public String Version { get; set; }

        public DateTime ApplicableOn { get; set; }
    }
}
