using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Asks for the questions of a checklist.
    /// </summary>
    [JsonObject]
    public class ChecklistEntityRequest : IApiData
    {
        [JsonProperty]
        public string ChecklistModule { get; set; }

        [JsonProperty]
        public int ChecklistId { get; set; }

        [JsonProperty]
        public string LanguageCode { get; set; }
    }
}
