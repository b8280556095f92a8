/*
 * Maps rows of the configurationdata table through SQLite attributes, each holding a name, a data
 * string and a type, keyed by an auto-incremented DataId and indexed on ConfigurationId and
 * DataType.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities.Configuration
{
    [Table("configurationdata")]
    public sealed class ConfigurationDataEntity : EntityBase
    {
        [PrimaryKey, AutoIncrement]
        public Int32 DataId { get; set; }

        [Indexed]
        public Int32 ConfigurationId { get; set; }

        [Indexed]
        public Int32 DataType { get; set; }

        public String Name { get; set; }

        public String Data { get; set; }
    }
}
