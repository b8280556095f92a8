using System;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation {

    /// <summary>
    /// Entity that contains raw sync information for task entities. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is unique because it is intended to be serialized as a raw sync information string.
    /// </para>
    /// <para>
    /// Property names should not be changed.
    /// </para>
    /// </remarks>
    public class TaskSyncInformation : IRecordSyncInformation {

        /// <summary>
        /// Gets or sets the sync Id.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Gets or sets the sync Id of the parent (root) record.
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// Gets or sets the task's due date.
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Gets the sync id.
        /// </summary>
        public int? GetSyncId() {
            return Id;
        }

        private string rawSyncInformation;

        /// <summary>
        /// Gets the raw sync information.
        /// </summary>
        public string GetRawSyncInformation() {
            // Without a stored raw string the object is serialized to JSON, so renaming properties
            // would change the stored format and stop older strings from matching.
            return rawSyncInformation ?? JsonConvert.SerializeObject( this );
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
