
using Newtonsoft.Json;

using System;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  A request for workflows from the APIs.
    /// </summary>
    [JsonObject]
    public class WorkflowsRequest : IApiData {

        /// <summary>
        ///  Gets or sets the language code.
        /// </summary>
        /// <value>The language code.</value>
        [JsonProperty]
        public string LanguageCode { get; set; }

        /// <summary>
        ///  Gets or sets the modified since.
        /// </summary>
        /// <value>The modified since.</value>
        [JsonProperty]
        public DateTime? ModifiedSince { get; set; }
    }
}
