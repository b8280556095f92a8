/*
 * Produces a snapshot entity from a record entity.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Snapshot
{
    public interface IRecordSnapshotProvider
    {
        RecordSnapshotEntity TakeSnapshot(RecordEntity record);
    }
}
