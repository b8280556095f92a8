namespace PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation
{
    /// <summary>
    /// Interface related to retrieving and interpreting information used to uniquely identify the record.
    /// This is used by the data processor when retrieving local data for submitting (on receiving downloaded messages)
    /// </summary>
    public interface IRecordSyncInformation
    {
        /// <summary>
        /// Null when no sync id can be read from the raw information.
        /// </summary>
        int? GetSyncId();

        /// <summary>
        /// The raw string round-trips through SetRawSyncInformation.
        /// </summary>
        string GetRawSyncInformation();

        void SetRawSyncInformation(string rawSyncInformation);
    }
}
