/*
 * Provides a do-nothing service provider, shared as one lazily created instance. It keeps no
 * registrations, so every lookup returns false with a null service.
 */
namespace PrineVan.Mobile.Core.Service.Provider
{
    public class EmptyServiceProvider : IServiceProvider
    {
        private static IServiceProvider instance;

        #region Constructor

        private EmptyServiceProvider()
        {
        }

        #endregion

        #region IServiceProvider Members

        public void RegisterService(string key, IService service)
        {

        }

        public bool TryGetService(string key, out IService service)
        {
            service = null;
            return false;
        }
        #endregion

        #region Singleton

        /// <summary>
        /// Created on first access and then reused; the private constructor makes this the only way
        /// to get one.
        /// </summary>
        public static IServiceProvider Instance
        {
            get
            {

                if (EmptyServiceProvider.instance == null)
                {
                    EmptyServiceProvider.instance = new EmptyServiceProvider();
                }

                return EmptyServiceProvider.instance;

            }
        }
        #endregion
    }
}
