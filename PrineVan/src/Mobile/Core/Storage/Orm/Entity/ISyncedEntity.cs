/*
 * An entity kept in sync with a server, with a nullable sync id, so it can exist without one, and
 * an entity name.
 */
namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
    public interface ISyncedEntity
    {
        int? SyncId { get; set; }

        string EntityName { get; }
    }
}
