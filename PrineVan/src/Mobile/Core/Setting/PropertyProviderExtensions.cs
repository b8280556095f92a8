using System;

namespace PrineVan.Mobile.Core.Setting
{
    /// <summary>
    /// Class PropertyProviderExtensions.
    /// </summary>
    public static class PropertyProviderExtensions
    {
        /// <summary>
        /// Gets the text value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.String.</returns>
        public static string GetTextValue(this IPropertyProvider provider, string property, string defaultValue)
        {
            string value;
            // A null provider or a missing property both return the default, so null is returned
            // only if it is the default or the stored value.
            return (provider != null && provider.TryGetTextValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Boolean.</returns>
        public static bool GetBooleanValue(this IPropertyProvider provider, string property, bool defaultValue)
        {
            bool value;
            // Passing a literal true or false picks this overload; a bool? default picks the
            // nullable one below.
            return (provider != null && provider.TryGetBooleanValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Boolean&gt;.</returns>
        public static bool? GetBooleanValue(this IPropertyProvider provider, string property, bool? defaultValue)
        {
            bool value;
            // The nullable overload lets callers tell "not set" apart by passing null; a found
            // value is never null here.
            return (provider != null && provider.TryGetBooleanValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIntegerValue(this IPropertyProvider provider, string property, int defaultValue)
        {
            int value;
            // Example: property missing and default 10 gives 10; property found as 0 gives 0, not
            // 10.
            return (provider != null && provider.TryGetIntegerValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Int32&gt;.</returns>
        public static int? GetIntegerValue(this IPropertyProvider provider, string property, int? defaultValue)
        {
            int value;
            // A null default gives null only when the provider is null or lacks the property.
            return (provider != null && provider.TryGetIntegerValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Double.</returns>
        public static double GetDoubleValue(this IPropertyProvider provider, string property, double defaultValue)
        {
            double value;
            // A stored value wins even if it is NaN; the default is used only when lookup fails.
            return (provider != null && provider.TryGetDoubleValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;System.Double&gt;.</returns>
        public static double? GetDoubleValue(this IPropertyProvider provider, string property, double? defaultValue)
        {
            double value;
            // Returns null only when the default is null and no value was found.
            return (provider != null && provider.TryGetDoubleValue(property, out value)) ? value : defaultValue;
        }


        /// <summary>
        /// Gets the date value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>DateTime.</returns>
        public static DateTime GetDateValue(this IPropertyProvider provider, string property, DateTime defaultValue)
        {
            DateTime value;
            // A provider that returns true with DateTime.MinValue yields MinValue, not the
            // default.
            return (provider != null && provider.TryGetDateValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the date value.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.Nullable&lt;DateTime&gt;.</returns>
        public static DateTime? GetDateValue(this IPropertyProvider provider, string property, DateTime? defaultValue)
        {
            DateTime value;
            // Pass null as the default to detect a missing date.
            return (provider != null && provider.TryGetDateValue(property, out value)) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the text value, or null when the property is absent.
        /// </summary>
        public static string GetTextValue(this IPropertyProvider provider, string property)
        {
            return provider.GetTextValue(property, null);
        }
    }
}
