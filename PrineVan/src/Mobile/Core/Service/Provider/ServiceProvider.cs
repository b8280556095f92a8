/*
 * Stores services by string key in a dictionary. The first registration for a key wins, and later
 * ones with the same key are ignored.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Service.Provider
{
    /// <summary>
    /// A simple dictionary-based service proivder
    /// </summary>
    public class ServiceProvider : IServiceProvider
    {
        /// <summary>
        /// The dictionary storing all the services
        /// </summary>
        protected internal IDictionary<string, IService> Services
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceProvider()
        {
            this.Services = new Dictionary<string, IService>();
        }

        #region IServiceProvider Members

        public void RegisterService(string key, IService service)
        {
            // Null services and null or empty keys are skipped without error.
            if (service != null && !string.IsNullOrEmpty(key))
            {
                if (!this.Services.ContainsKey(key))
                {
                    this.Services.Add(key, service);
                }
            }
        }

        public bool TryGetService(string key, out IService service)
        {
            // Dictionary.ContainsKey throws ArgumentNullException on a null key, so a null lookup
            // throws here, even though RegisterService quietly ignores null keys.
            if (this.Services.ContainsKey(key))
            {
                service = this.Services[key];

                return true;
            }
            else
            {
                service = null;

                return false;
            }
        }

        #endregion
    }
}
