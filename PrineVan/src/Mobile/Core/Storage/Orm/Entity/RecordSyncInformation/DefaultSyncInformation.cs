namespace PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation {

    /// <summary>
    /// Entity that contains sync information. Legacy behavior.
    /// </summary>
    public class DefaultSyncInformation : IRecordSyncInformation {

        /// <summary>
        /// Gets or sets the sync Id.
        /// </summary>
        public int? SyncId { get; set; }

        /// <summary>
        /// Gets the sync id.
        /// </summary>
        public int? GetSyncId() {
            return SyncId;
        }
    
        private string rawSyncInformation;

        /// <summary>
        /// Gets the raw sync information.
        /// </summary>
        public string GetRawSyncInformation() {
            // Without a stored raw string, the id is rendered as text, or an empty string when
            // there is no id, matching the integer format read by GetSyncInformation.
            return rawSyncInformation ?? ( SyncId.HasValue ? SyncId.ToString() : string.Empty );
        }

        /// <summary>
        /// Sets the raw sync information.
        /// </summary>
        /// <param name="rawSyncInformation">String containing the sync raw information.</param>
        public void SetRawSyncInformation( string rawSyncInformation ) {
            this.rawSyncInformation = rawSyncInformation;
        }
    }
}
