namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// Marks entities that support the storage itself (logs, statistics): their storage errors are not logged again.
    /// </summary>
    public interface IEntityStorageSupportEntity
    {
    }
}
