using System;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Context.Endpoint;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Context.Endpoint
{
    /// <summary>
    /// Remote mobile endpoint provider.
    /// </summary>
	public class RemoteMobileEndpointProvider : IMobileEndpointProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteMobileEndpointProvider"/> class.
		/// </summary>
		/// <param name="useCache">Uses cache.</param>
		/// <param name="defaultUrl">Default enpoint URL.</param>
		/// <param name="hubApiWrapper">Hub API wrapper.</param>
		public RemoteMobileEndpointProvider (bool useCache = true,
											 string defaultUrl = "https://hub.example/mobile/api/",
                                             IHubApiWrapper hubApiWrapper = null)
		{
			UseCache = useCache;
			DefaultEndpointBaseUrl = defaultUrl;
            ApiWrapper = hubApiWrapper ?? HubApiWrapper.Instance;
			// CachedEndpoint is static, so constructing any provider clears the cached endpoint
			// for every instance.
			CachedEndpoint = null;
		}

		/// <summary>
		/// Gets a value indicating whether this 
		/// <see cref="RemoteMobileEndpointProvider"/> use cache.
		/// </summary>
		/// <value><c>true</c> if use cache; otherwise, <c>false</c>.</value>
		protected internal bool UseCache { get; internal set; }
		
		/// <summary>
		/// Gets the default endpoint base URL.
		/// </summary>
		/// <value>The default endpoint base URL.</value>
		protected internal string DefaultEndpointBaseUrl { get; internal set; }
		
		/// <summary>
		/// Gets the API wrapper.
		/// </summary>
		/// <value>The hub API wrapper.</value>
		protected IHubApiWrapper ApiWrapper { get; private set; }
		
		/// <summary>
		/// Gets the cached endpoint.
		/// </summary>
		/// <value>The cached endpoint.</value>
		protected static IMobileEndpoint CachedEndpoint { get; private set; }

		/// <summary>
		/// This is static like CachedEndpoint. A cache hit needs both to match the requested
		/// partner.
		/// </summary>
		private static string CachedPartnerId;

		/// <summary>
        /// Attempts to get the mobile endpoint.
		/// </summary>
        /// <returns>boolean value indicating success and the mobile endpoint.</returns>
        /// <param name="partnerId">Partner identifier.</param>
        /// <param name="endpoint">Endpoint.</param>
        public bool TryGetMobileEndpoint(string partnerId, out IMobileEndpoint endpoint)
		{
			var info = new MobileEndpointRequest(){PartnerId = partnerId};

			// The cache is read only when this instance has UseCache set, but it is written on
			// every success regardless.
			if (CachedEndpoint != null && UseCache && CachedPartnerId == partnerId)
			{
				endpoint = CachedEndpoint;
				return true;
			}

			try {
				if (ApiWrapper != null)
				{
					string responseContent;
					var apiResult = ApiWrapper.PostApiDataUnauthenticated<MobileEndpointRequest>("endpoint", info, out responseContent);
					if (apiResult != null 
					    && HubApiWrapper.IsSuccessStatusCode(apiResult.Value)
					    && !string.IsNullOrEmpty(responseContent))
					{
						var mobileEndpoint = JsonConvert.DeserializeObject<MobileEndpoint>(responseContent);
						if (mobileEndpoint != null)
						{
							// When the server omits the base URL, the constructor's default is
							// used.
							if (string.IsNullOrEmpty(mobileEndpoint.BaseUrl))
							{
								mobileEndpoint.BaseUrl = DefaultEndpointBaseUrl;
								ApplicationUsage.Information("RequestEndpoint", "Endpoint is set to default");
							}

							// When the server omits authentication, forms authentication is
							// enabled and SSO is disabled.
							if (mobileEndpoint.Authentication == null)
							{
								mobileEndpoint.Authentication = new Api.Data.Authentication()
								{
									FormsAuthEnabled = true,
									FormsAuthSettings = new FormsAuthSettings(),
									SsoAuthEnabled = false,
								};

								ApplicationUsage.Information("RequestEndpoint", "Authentication is set to default");
							}

							CachedPartnerId = partnerId;
							CachedEndpoint = endpoint = mobileEndpoint;
							return true;
						}
					}
				}
			} catch (Exception ex) {
				ApplicationUsage.RecordError(ex, "TryGetMobileEndpoint");
			}

			// Reached on a missing wrapper, a non-success status, an empty body, null
			// deserialization or an exception. The previous cache is left untouched.
			endpoint = null;
			return false;
		}
	}
}
