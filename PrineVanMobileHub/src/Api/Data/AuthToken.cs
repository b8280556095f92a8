
using Newtonsoft.Json;

using System;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  Authentication token.
    /// </summary>
    [JsonObject]
    public class AuthToken : IApiData {

        /// <summary>
        ///  Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        [JsonProperty]
        public string Token { get; set; }

        /// <summary>
        ///  Gets or sets the expires date/time.
        /// </summary>
        /// <value>The expires date/time.</value>
        [JsonProperty]
        public DateTime? Expires { get; set; }

        /// <summary>
        ///  Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        [JsonProperty]
        public Guid? UserIdentifier { get; set; }

        /// <summary>
        ///  Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        [JsonProperty]
        public string Username { get; set; }

        /// <summary>
        ///  Gets or sets the ID of the user's primary location.
        /// </summary>
        /// <value>The ID of the primary location.</value>
        [JsonProperty]
        public int? PrimaryLocation { get; set; }
    }
}
