/*
 * Binds the endpoint lookup's JSON to the core IMobileEndpoint contract, serving its
 * Authentication from a concrete property.
 */
using PrineVan.Mobile.Core.Context.Endpoint;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// The partner's service endpoint, as answered by the endpoint lookup.
    /// </summary>
    [JsonObject]
    public class MobileEndpoint : IMobileEndpoint
    {
        [JsonProperty]
        public string BaseUrl { get; set; }

        [JsonProperty]
        public string Version { get; set; }

        [JsonProperty]
        public bool UgradeRequired { get; set; }

        /// <summary>
        /// Explicit, so the public property can keep the concrete type that the JSON reader can
        /// create.
        /// </summary>
        IAuthentication IMobileEndpoint.Authentication
        {
            get { return Authentication; }
        }

        [JsonProperty]
        public Authentication Authentication { get; set; }
    }
}
