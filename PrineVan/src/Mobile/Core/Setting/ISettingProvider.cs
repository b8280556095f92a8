/*
 * Reads and writes typed settings by name: text, boolean, integer, double and date each have a Try
 * getter and a setter.
 */
using System;

namespace PrineVan.Mobile.Core.Setting
{
    public interface ISettingProvider
    {
        /// <summary>
        /// A getter's bool says whether a value was found; setters return nothing, so they report
        /// no failure to the caller.
        /// </summary>
        bool TryGetTextValue(string setting, out string value);

        bool TryGetBooleanValue(string setting, out bool value);

        bool TryGetIntegerValue(string setting, out int value);

        bool TryGetDoubleValue(string setting, out double value);

        bool TryGetDateValue(string setting, out DateTime value);


         void SetTextValue(string setting, string value);

         void SetBooleanValue(string setting, bool value);

         void SetIntegerValue(string setting, int value);

         void SetDoubleValue(string setting, double value);

         void SetDateValue(string setting, DateTime value);
    }
}
