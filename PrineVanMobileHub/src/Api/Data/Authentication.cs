/*
 * Holds the authentication options that Newtonsoft.Json reads and writes: an on/off flag plus a
 * settings object for forms sign-in, and another such pair for single sign-on.
 */
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Context.Endpoint;
using PrineVan.Mobile.Core.Configuration;

namespace PrineVan.Mobile.Hub.Api.Data
{
    [JsonObject]
    public class Authentication : IAuthentication
    {
        [JsonProperty]
        public bool FormsAuthEnabled { get; set; }

        /// <summary>
        /// Interface callers get the same object as the public property; JSON binds only that
        /// concretely typed property, because explicit members are not public.
        /// </summary>
        IFormsAuthSettings IAuthentication.FormsAuthSettings
        {
            get { return FormsAuthSettings; }
        }

        [JsonProperty]
        public FormsAuthSettings FormsAuthSettings { get; set; }

        [JsonProperty]
        public bool SsoAuthEnabled { get; set;}

        ISsoAuthSettings IAuthentication.SsoAuthSettings
        {
            get { return SsoAuthSettings; }
        }

        [JsonProperty]
        public SsoAuthSettings SsoAuthSettings { get; set; }

    }
}
