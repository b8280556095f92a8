using System;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Asks the hub whether the token of the user is still valid.
    /// </summary>
    [JsonObject]
    public class AccessVerification : IApiData
    {
        [JsonProperty]
        public string Username { get; set; }

        [JsonProperty]
        public DateTime? Granted { get; set; }
    }
}
