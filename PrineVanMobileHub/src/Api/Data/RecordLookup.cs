using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// The values by which the hub finds an existing record (its "Id" or its sync information).
    /// </summary>
    [JsonObject]
    public class RecordLookup
    {
        [JsonProperty]
        public IDictionary<string, object> Values { get; set; }
    }
}
