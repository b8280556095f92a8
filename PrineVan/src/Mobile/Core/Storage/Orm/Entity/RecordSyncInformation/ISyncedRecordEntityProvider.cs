/*
 * Finds a record by entity name and sync information, with the bool saying whether one was found.
 */
namespace PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation
{
    public interface ISyncedRecordEntityProvider
    {
        bool TryGetRecord(string entityName, string syncInformation, out RecordEntity record);
    }
}
