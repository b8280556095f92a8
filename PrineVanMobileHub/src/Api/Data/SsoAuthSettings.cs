/*
 * Describes single sign-on as a JSON list of identity providers, each holding a name and an
 * initiate URL string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Context.Endpoint;
using PrineVan.Mobile.Core.Configuration;

namespace PrineVan.Mobile.Hub.Api.Data
{
    [JsonObject]
    public class SsoAuthSettings : ISsoAuthSettings
    {

        /// <summary>
        /// IEnumerable is covariant, so the concrete list is returned as-is without copying, and a
        /// null list stays null.
        /// </summary>
        IEnumerable<IIdentityProvider> ISsoAuthSettings.IdentityProviders
        {
            get { return IdentityProviders; }
        }

        [JsonProperty]
        public IEnumerable<IdentityProvider> IdentityProviders { get; set; }

        [JsonObject]
        public class IdentityProvider : IIdentityProvider
        {

            [JsonProperty]
            public string Name { get; set; }
            [JsonProperty]
            public string InitiateUrl { get; set; }

         }

    }

}
