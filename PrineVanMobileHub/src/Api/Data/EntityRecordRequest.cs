using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Pushes a record tree of a workflow entity, in a state and optionally through a transition.
    /// </summary>
    [JsonObject]
    public class EntityRecordRequest : RecordRequest, IApiData
    {
        [JsonProperty]
        public string EntityName { get; set; }

        [JsonProperty]
        public string StateName { get; set; }

        [JsonProperty]
        public string TransitionName { get; set; }
    }
}
