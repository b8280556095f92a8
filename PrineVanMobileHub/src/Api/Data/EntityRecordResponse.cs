using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// The result of a pushed record, with the results of its children grouped as they were sent.
    /// </summary>
    [JsonObject]
    public class EntityRecordResponse
    {
        [JsonProperty]
        public string RecordIdentifier { get; set; }

        [JsonProperty]
        public RecordResult Result { get; set; }

        [JsonProperty]
        public object EntityIdentifier { get; set; }

        [JsonProperty]
        public int? Version { get; set; }

        [JsonProperty]
        public string StateName { get; set; }

        [JsonProperty]
        public IDictionary<string, IEnumerable<EntityRecordResponse>> Responses { get; set; }
    }
}
