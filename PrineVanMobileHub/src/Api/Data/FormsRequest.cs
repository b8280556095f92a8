using System;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// A request for forms from the APIs.
    /// </summary>
    [JsonObject]
    public class FormsRequest : IApiData
    {
        [JsonProperty]
        public string LanguageCode { get; set; }

        [JsonProperty]
        public DateTime? ModifiedSince { get; set; }
    }
}
