using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// A record the user is responsible for, with its current version.
    /// </summary>
    [JsonObject]
    public class EntityResponsibility
    {
        [JsonProperty]
        public object Id { get; set; }

        [JsonProperty]
        public string EntityName { get; set; }

        [JsonProperty]
        public int? Version { get; set; }
    }
}
