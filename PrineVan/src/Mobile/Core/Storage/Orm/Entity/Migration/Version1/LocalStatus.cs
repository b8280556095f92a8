/*
 * Record statuses for the Version1 migration; Editable is 0, and the others follow in order from 1
 * to 6.
 */
namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1
{
    public enum LocalStatus
    {
        Editable = 0,
        Submitted,
        Uploaded,
        Error,
        Uploading,
        PendingRelated,
        Deleted
    }
}
