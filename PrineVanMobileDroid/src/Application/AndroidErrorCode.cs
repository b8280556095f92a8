/*
 * Error codes for Android-side failures; Unspecified is first and so is the default value.
 */
namespace PrineVan.Mobile.Droid.Application
{
    public enum AndroidErrorCode
    {
        Unspecified,
        CustomTabsNotSupported
    }
}
