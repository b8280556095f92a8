/*
 * Takes the language code from the device's default Java locale, such as "en" or "fr".
 */
using PrineVan.Mobile.Hub.Configuration;

namespace PrineVan.Mobile.Droid.Application.Configuration
{
    public class AndroidConfigurationProvider : ApplicationConfigurationProvider
    {
        protected override string LanguageCode
        {
            get { return Java.Util.Locale.Default.Language; }
        }
    }
}
