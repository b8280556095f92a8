namespace PrineVan.Mobile.Core.Storage
{
    /// <summary>
    /// The storage of one application context: the entity storage the repository reads and writes, disposed when the context goes.
    /// </summary>
    public interface IApplicationStorage : PrineVan.Mobile.Core.Storage.Orm.IEntityStorageContext, System.IDisposable
    {
    }
}
