namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1
{
    /// <summary>
    /// The status of a version 1 record. The numbers are by position from zero, like
    /// LocalStatus; no source gives the version 1 values.
    /// </summary>
    public enum RecordStatus
    {
        Draft = 0,
        Updated,
        ParentDraft,
        Synced,
        Submitted,
        ParentSubmitted
    }
}
