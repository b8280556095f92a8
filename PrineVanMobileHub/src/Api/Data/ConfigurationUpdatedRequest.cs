using System;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Asks whether the configuration changed after the given date.
    /// </summary>
    [JsonObject]
    public class ConfigurationUpdatedRequest : IApiData
    {
        [JsonProperty]
        public DateTime? ModifiedSince { get; set; }
    }
}
