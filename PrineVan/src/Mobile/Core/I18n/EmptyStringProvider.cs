namespace PrineVan.Mobile.Core.I18n
{
    /// <summary>
    /// <para>
    /// An empty string provider. If an empty provider is set as the application's default provider,
    /// all calls to <see cref="ApplicationStringProvider.GetString"/> will return <c>null</c>.
    /// </para>
    /// </summary>
    public class EmptyStringProvider : IStringProvider
    {
        private static IStringProvider instance;

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain this provider.
        /// </summary>
        private EmptyStringProvider()
        {
        }

        /// <summary>
        /// Gets the current language code.
        /// </summary>
        /// <value>Always <c>null</c> for this implementation.</value>
        public string CurrentLanguageCode => null;

        /// <summary>
        /// Gets the string corresponding to the specified resource key.
        /// </summary>
        /// <returns>Always <c>null</c> for this implementation.</returns>
        /// <param name="key">The resource key.</param>
        public string GetString(string key)
        {
            // Every key, including null, yields null, which matches the result of looking up a key
            // the resources do not contain.
            return null;
        }

        /// <summary>
        /// Gets the singleton instance of the empty string provider.
        /// </summary>
        /// <value>The instance.</value>
        public static IStringProvider Instance
        {
            get
            {
                // The singleton is created on first access and the same object is returned
                // afterwards.
                if (instance == null)
                    instance = new EmptyStringProvider();

                return instance;
            }
        }
    }
}
