/*
 * String names for read-only application and device properties, grouped under Application so that
 * callers write Properties.Application.DeviceModel.
 */
namespace PrineVan.Mobile.Core.Setting
{
    public static class Properties
    {
        public static class Application
        {
            public const string ApplicationVersion = "ApplicationVersion";

            public const string DeviceModel = "DeviceModel";
            public const string DeviceType = "DeviceType";
            public const string DeviceVersion = "DeviceVersion";
        }
    }
}
