
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  Forms authentication request.
    /// </summary>
    [JsonObject]
    public class FormsAuthRequest : IApiData {

        /// <summary>
        ///  Gets or sets the partner ID.
        /// </summary>
        /// <value>The partner ID.</value>
        [JsonProperty]
        public string PartnerId { get; set; }

        /// <summary>
        ///  Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        [JsonProperty]
        public string Username { get; set; }

        /// <summary>
        ///  Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        [JsonProperty]
        public string Password { get; set; }
    }
}
