namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Marks a type that is sent to or received from the hub API.
    /// </summary>
    public interface IApiData
    {
    }
}
