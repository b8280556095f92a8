using PrineVan.Mobile.Core.Context.Endpoint;
using System.Net.Http;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Context;
using System;

namespace PrineVan.Mobile.Hub.Api
{
    public abstract class ApiClientImplementationBase : ApiClient.Implementation
    {
        /// <summary>
        /// Gets the build product name in the format &apos;vemsm&apos;.
        /// </summary>
        /// <returns>Returns the desired value.</returns>
        public abstract string GetProductName();

        /// <summary>
        /// Gets the build product version in the format &apos;YYYY.MMDD.HHMM&apos;.
        /// </summary>
        /// <returns>Returns the desired value.</returns>
        public abstract string GetProductVersion();

        protected Application Application { get; private set; }

        public ApiClientImplementationBase(Application application)
        {
            if (application == null)
                throw new ArgumentNullException("application");
            this.Application = application;
        }

        public virtual HttpClient CreateHtpClient()
        {
            return new HttpClient();
        }

        public virtual string GetPartnerId()
        {
            var context = Application.Context as IIdentityContext;
            if (context != null)
                return context.PartnerId;
            return null;
        }

        public virtual string GetAuthenticationToken()
        {
            var context = Application.Context as IIdentityContext;
            if (context != null)
                return context.Token;
            return null;
        }

        /// <summary>
        /// Invalidates the running context and forces a log in.
        /// </summary>
        /// <param name="remote">True if this was detected on a server response, otherwise false.</param>
        public virtual void OnNotAuthenticated(bool remote)
        {
            ApplicationUsage.Debug("API Authentication", remote ? "Authentication failed" : "Not authenticated");
            // Only a server-reported failure invalidates the context; a missing local token is
            // just logged.
            if (remote)
            {
                var context = Application.Context;
                if (context != null)
                    context.Invalidate();
            }
        }
    }
}
