using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Asks for the records this user is responsible for.
    /// </summary>
    [JsonObject]
    public class EntityResponsibilitiesRequest : IApiData
    {
    }
}
