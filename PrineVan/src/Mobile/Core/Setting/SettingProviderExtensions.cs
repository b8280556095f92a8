using System;

namespace PrineVan.Mobile.Core.Setting
{
    /// <summary>
    /// Class SettingProviderExtensions.
    /// </summary>
    public static class SettingProviderExtensions
    {
        /// <summary>
        /// Gets the text value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.String.</returns>
        public static string GetTextValue(this ISettingProvider provider, string setting, string defaultValue)
        {
            string value;
            // A null provider or a missing setting both fall back to defaultValue; no exception is
            // thrown.
            return (provider != null && provider.TryGetTextValue(setting, out value)) ? value : defaultValue;
        }
       
        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Boolean.</returns>
        public static bool GetBooleanValue(this ISettingProvider provider, string setting, bool defaultValue)
        {
            bool value;
            // A found false is returned as false; the default applies only when the lookup fails.
            return (provider != null && provider.TryGetBooleanValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Boolean&gt;.</returns>
        public static bool? GetBooleanValue(this ISettingProvider provider, string setting, bool? defaultValue)
        {
            bool value;
            // This overload lets null mean "not configured"; a found value is never null.
            return (provider != null && provider.TryGetBooleanValue(setting, out value)) ? value : defaultValue;
        }
        
        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIntegerValue(this ISettingProvider provider, string setting, int defaultValue)
        {
            int value;
            // Example: with EmptySettingProvider and default 30, the result is 30.
            return (provider != null && provider.TryGetIntegerValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Int32&gt;.</returns>
        public static int? GetIntegerValue(this ISettingProvider provider, string setting, int? defaultValue)
        {
            int value;
            // Returns null only when nothing is found and the default is null.
            return (provider != null && provider.TryGetIntegerValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Double.</returns>
        public static double GetDoubleValue(this ISettingProvider provider, string setting, double defaultValue)
        {
            double value;
            // The default is used only on a failed lookup, never to replace a stored zero.
            return (provider != null && provider.TryGetDoubleValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Double&gt;.</returns>
        public static double? GetDoubleValue(this ISettingProvider provider, string setting, double? defaultValue)
        {
            double value;
            // Pass null as the default to tell a missing setting from a stored one.
            return (provider != null && provider.TryGetDoubleValue(setting, out value)) ? value : defaultValue;
        }


        /// <summary>
        /// Gets the date value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>DateTime.</returns>
        public static DateTime GetDateValue(this ISettingProvider provider, string setting, DateTime defaultValue)
        {
            DateTime value;
            // With EmptySettingProvider this always returns defaultValue rather than MinValue.
            return (provider != null && provider.TryGetDateValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the date value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;DateTime&gt;.</returns>
        public static DateTime? GetDateValue(this ISettingProvider provider, string setting, DateTime? defaultValue)
        {
            DateTime value;
            // A null default makes a missing date visible to the caller as null.
            return (provider != null && provider.TryGetDateValue(setting, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the text value, or null when the setting is absent.
        /// </summary>
        public static string GetTextValue(this ISettingProvider provider, string setting)
        {
            return provider.GetTextValue(setting, null);
        }

        /// <summary>
        /// Gets the boolean value, or false when the setting is absent.
        /// </summary>
        public static bool GetBooleanValue(this ISettingProvider provider, string setting)
        {
            return provider.GetBooleanValue(setting, false);
        }

        /// <summary>
        /// Gets the integer value, or null when the setting is absent.
        /// </summary>
        public static int? GetIntegerValue(this ISettingProvider provider, string setting)
        {
            return provider.GetIntegerValue(setting, null);
        }

        /// <summary>
        /// Gets the date value, or null when the setting is absent.
        /// </summary>
        public static DateTime? GetDateValue(this ISettingProvider provider, string setting)
        {
            return provider.GetDateValue(setting, null);
        }
    }
}
