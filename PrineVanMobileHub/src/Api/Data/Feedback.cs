
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  A feedback entry from a user.
    /// </summary>
    [JsonObject]
    public class Feedback : IApiData {

        /// <summary>
        ///  Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        [JsonProperty]
        public string Category { get; set; }

        /// <summary>
        ///  Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty]
        public string Title { get; set; }

        /// <summary>
        ///  Gets or sets the body.
        /// </summary>
        /// <value>The body.</value>
        [JsonProperty]
        public string Body { get; set; }
    }
}
