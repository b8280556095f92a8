/*
 * Empty JSON object type implementing IFormsAuthSettings, with no properties.
 */
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Context.Endpoint;


namespace PrineVan.Mobile.Hub.Api.Data
{
    [JsonObject]
    public class FormsAuthSettings : IFormsAuthSettings
    {
    }
}
