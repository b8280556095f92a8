using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// One record or child entry sent to the hub, with its children grouped by relationship name.
    /// </summary>
    [JsonObject]
    public class RecordRequest
    {
        [JsonProperty]
        public string RecordIdentifier { get; set; }

        [JsonProperty]
        public RecordOperation? Operation { get; set; }

        [JsonProperty]
        public RecordLookup Lookup { get; set; }

        [JsonProperty]
        public IDictionary<string, object> Values { get; set; }

        [JsonProperty]
        public IDictionary<string, IEnumerable<RecordRequest>> Records { get; set; }
    }
}
