using System;

namespace PrineVan.Mobile.Hub.Configuration.Data {
    /// <summary>
    /// Contract for the <see cref="ApplicationConfigurationDataProvider"/> type.
    /// </summary>
    public interface IApplicationConfigurationDataProvider {
        /// <summary>
        /// Updates the configuration data.
        /// </summary>
        /// <param name="languageCode">The language code to use in the request for configuration.</param>
        /// <param name="formConfigurationChanged">A value indicating whether the form configuration has changed.</param>
        /// <param name="since">A <see cref="DateTime"/> value indicating when the last update took place in UTC. Supplying null will result in the entire tenant's configuration being returned..</param>
        bool UpdateConfigurationData(string languageCode, bool formConfigurationChanged, DateTime? since);
    }
}
