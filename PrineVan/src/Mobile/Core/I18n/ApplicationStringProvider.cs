using System.Text;

namespace PrineVan.Mobile.Core.I18n
{
    /// <summary>
    /// Class used to manage the default application string provider
    /// </summary>
    public static class ApplicationStringProvider
    {
        private static IStringProvider defaultProvider;

        /// <summary>
        /// <para>
        /// Gets or sets the default application <see cref="IStringProvider"/>.
        /// </para>
        /// </summary>
        public static IStringProvider DefaultProvider
        {
            // Reads never return null: an unset provider falls back to the shared empty provider,
            // and setting null restores that fallback.
            get => defaultProvider ?? EmptyStringProvider.Instance;
            set => defaultProvider = value;
        }
        public static string GetCurrentLanguageCode()
        {
            // Reads the field rather than DefaultProvider, so this returns null both when no
            // provider is set and when the provider reports none.
            return defaultProvider?.CurrentLanguageCode;
        }

        /// <summary>
        /// <para>
        /// Gets the string corresponding to the specified key.
        /// </para>
        /// </summary>
        /// <returns>The found string.</returns>
        /// <param name="key">The key.</param>
        public static string GetString(string key)
        {
            // A null key or an unset provider gives null without calling the provider, so callers
            // must handle a null result.
            if (defaultProvider != null && key != null)
                return defaultProvider.GetString(key);
            return null;
        }
    }
}
