
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  SSO Auth request
    /// </summary>
    [JsonObject]
    public class SsoAuthRequest : IApiData {

        /// <summary>
        ///  Gets or sets the partner ID.
        /// </summary>
        /// <value>The partner ID.</value>
        [JsonProperty]
        public string PartnerId { get; set; }

        /// <summary>
        ///  Gets or sets the identity key.
        /// </summary> 
        /// <value>The identity key.</value>
        [JsonProperty]
        public string IdentityKey { get; set; }

        /// <summary>
        ///  Gets or sets an authentication token.
        /// </summary>
        /// <value>The authentication token.</value>
        [JsonProperty]
        public string AuthToken { get; set; }
    }
}
