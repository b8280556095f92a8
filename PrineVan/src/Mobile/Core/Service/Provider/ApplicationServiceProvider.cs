/*
 * Routes service registration and lookup through one static, replaceable provider. DefaultProvider
 * falls back to EmptyServiceProvider when none is set.
 */
namespace PrineVan.Mobile.Core.Service.Provider
{
    public static class ApplicationServiceProvider
    {
        private static IServiceProvider defaultProvider;

        #region Properties

        public static IServiceProvider DefaultProvider
        {
            get
            {
                return defaultProvider ?? EmptyServiceProvider.Instance;
            }
            set { defaultProvider = value; }
        }
        #endregion

        #region IServiceProvider Members

        public static void RegisterService(string key, IService service)
        {
            if (defaultProvider != null)
            {
                defaultProvider.RegisterService(key, service);
            }
        }

        public static bool TryGetService(string key, out IService service)
        {
            if (defaultProvider != null)
            {
                return defaultProvider.TryGetService(key, out service);
            }
            else
            {
                // With no provider set, the lookup reports a miss, as EmptyServiceProvider does,
                // and registrations are dropped.
                service = null;
                return false;
            }
        }
        #endregion
    }
}
