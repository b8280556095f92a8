/*
 * Constant base URL and timeout value for the mobile hub API.
 */
namespace PrineVan.Mobile.Hub.Api
{
    public static class ApiSettings
    {
        public const string Url = "https://hub.example/mobile/api/";
        public const int Timeout = 300;
    }
}
