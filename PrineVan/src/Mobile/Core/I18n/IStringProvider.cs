/*
 * Localized strings: the current language code and a lookup by key.
 */
namespace PrineVan.Mobile.Core.I18n
{
    using System;

    public interface IStringProvider
    {
        String CurrentLanguageCode { get; }

        String GetString(String key);
    }
}
