namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    /// Defines the result of an update/action to a record.
    /// </summary>
    public enum RecordResult {
        /// <summary>
        /// The record untouched or error/no response.
        /// </summary>
        None,

        /// <summary>
        /// The record was ignored.
        /// </summary>
        Ignored,

        /// <summary>
        /// The record indicates a failure.
        /// </summary>
        Failed,

        /// <summary>
        /// The record was added.
        /// </summary>
        Added,

        /// <summary>
        /// The record was updated.
        /// </summary>
        Updated,

        /// <summary>
        /// The record was removed.
        /// </summary>
        Removed
    }
}
