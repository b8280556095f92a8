using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// A record or child entry as the hub holds it; an entry with neither fields nor relationships is a bare reference.
    /// </summary>
    [JsonObject]
    public class EntityDataResponse
    {
        [JsonProperty]
        public object Id { get; set; }

        [JsonProperty]
        public string EntityName { get; set; }

        [JsonProperty]
        public string StateName { get; set; }

        [JsonProperty]
        public int? Version { get; set; }

        [JsonProperty]
        public IDictionary<string, object> Fields { get; set; }

        [JsonProperty]
        public IDictionary<string, IEnumerable<EntityDataResponse>> Relationships { get; set; }
    }
}
