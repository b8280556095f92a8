/*
 * Reads a stored webpart payload as a text setting from the application's context settings.
 */
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Core.Webpart
{
    public static class WebpartUtilities
    {
        /*
         * Method: Load webpart serialized data
         */
        private static string GetWebpartSerializedData(
            Application application,
            string webpartDataSettingName)
        {
            // Stays null when the application, its context or the context's settings are missing;
            // otherwise the setting is read with null as its default.
            string serializedData = null;

            if (application != null &&
                application.Context != null &&
                application.Context.Settings != null)
            {
                serializedData = application.Context.Settings.GetTextValue(webpartDataSettingName, null);
            }
            return serializedData;
        }
    }
}
