using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
    /// <summary>
    /// Data, EditData and SyncData are three separate maps. DataTarget selects among them.
    /// </summary>
    public interface IDataEntity : 
        IEntity
    {
        IDictionary<string, object> Data { get; set; }
        IDictionary<string, object> EditData { get; set; }
        IDictionary<string, object> SyncData { get; set; }

        /// <summary>
        /// Active and Dirty are independent flags.
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// Indicates that this entity's data needs to be synced with the server
        /// </summary>
        bool Dirty { get; set; }
    }
}
