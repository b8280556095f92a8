/*
 * Loads, persists and clears saved configuration, supplies a default one, and builds an update
 * from the current configuration.
 */
namespace PrineVan.Mobile.Core.Configuration
{
    public interface IApplicationConfigurationProvider
    {
        IApplicationConfiguration Load();

        void Persist(IApplicationConfiguration configuration);

        void Clear();

        IApplicationConfiguration GetDefaultConfiguration();

        IApplicationConfiguration GetUpdateConfiguration(IApplicationConfiguration currentConfig);
    }
}
