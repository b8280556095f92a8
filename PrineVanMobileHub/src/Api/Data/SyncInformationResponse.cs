using PrineVan.Mobile.Core.Context.SyncInformation;

using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  Sync information response.
    /// </summary>
    [JsonObject]
    public class SyncInformationResponse : ISyncInformation {

        /// <summary>
        ///  Gets or sets the storage key.
        /// </summary>
        /// <value>The storage key.</value>
        [JsonProperty]
        public string StorageKey { get; set; }
    }
}
