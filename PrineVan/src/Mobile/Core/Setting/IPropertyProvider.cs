/*
 * Reads typed values by property name, one method per type; each reports through its bool whether
 * a value was found, and there are no setters, unlike ISettingProvider.
 */
using System;

namespace PrineVan.Mobile.Core.Setting
{
    public interface IPropertyProvider
    {
        bool TryGetTextValue(string property, out string value);

        bool TryGetBooleanValue(string property, out bool value);

        bool TryGetIntegerValue(string property, out int value);

        bool TryGetDoubleValue(string property, out double value);

        bool TryGetDateValue(string property, out DateTime value);
    }
}
