
using Newtonsoft.Json;

using System;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  A request for model data from the APIs.
    /// </summary>
    [JsonObject]
    public class ModelDataRequest : IApiData {

        /// <summary>
        ///  Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        [JsonProperty]
        public string Model { get; set; }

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

        /// <summary>
        ///  Gets or sets the maximum items to return.
        /// </summary>
        /// <value>The maximum items to return.</value>
        [JsonProperty]
        public int? Maximum { get; set; }

        /// <summary>
        ///  Gets or sets the page number.
        /// </summary>
        /// <value>The page number.</value>
        [JsonProperty]
        public int? PageNumber { get; set; }

        /// <summary>
        ///  Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        [JsonProperty]
        public int? PageSize { get; set; }
    }
}
