using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Asks for one record by its identifier, or by its sync information values.
    /// </summary>
    [JsonObject]
    public class EntityDataRequest : IApiData
    {
        [JsonProperty]
        public string EntityName { get; set; }

        [JsonProperty]
        public string EntityIdentifier { get; set; }

        [JsonProperty]
        public IDictionary<string, object> EntityIdentifiers { get; set; }
    }
}
