/*
 * Registers services under string keys and looks them up, with the bool saying whether the key was
 * found.
 */
namespace PrineVan.Mobile.Core.Service.Provider
{
    public static class Services
    {
        public const string CommandQueueService = "CommandQueueService";
    }

    /// <summary>
    /// This interface shares its name with System.IServiceProvider, so a file importing both
    /// namespaces must qualify the name.
    /// </summary>
    public interface IServiceProvider
    {
        void RegisterService(string key, IService service);

        bool TryGetService(string key, out IService service);
    }
}
