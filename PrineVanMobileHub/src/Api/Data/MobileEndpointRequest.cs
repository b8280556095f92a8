/*
 * JSON-serializable IApiData type carrying a single PartnerId string.
 */
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    [JsonObject]
    public class MobileEndpointRequest : IApiData
    {
        [JsonProperty]
        public string PartnerId { get; set; }
    }
}
