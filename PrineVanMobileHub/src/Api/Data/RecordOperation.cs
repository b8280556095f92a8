using PrineVan.Mobile.Hub.Context;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    /// Defines the type of operation to be performed on a record.
    /// </summary>
    public enum RecordOperation {
        /// <summary>
        /// Executes a lookup of an existing record.
        /// </summary>
        Lookup,

        /// <summary>
        /// Attempts to add a record.
        /// </summary>
        Add,

        /// <summary>
        /// Attempts to update a record.
        /// </summary>
        Update,

        /// <summary>
        /// Attempts to remove a record.
        /// </summary>
        Remove,

        /// <summary>
        /// Performs nothing on the record itself; it only carries its children.
        /// </summary>
        None
    }
}
