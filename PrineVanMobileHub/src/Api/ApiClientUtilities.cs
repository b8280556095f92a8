using System;
using PrineVan.Mobile.Core.Context.Endpoint;
using Newtonsoft.Json;
using System.Net.Http;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Context;
using System.Threading.Tasks;

namespace PrineVan.Mobile.Hub.Api
{
    /// <summary>
    /// API Client utilities.
    /// </summary>
    public class ApiClientUtilities
    {
        /// <summary>
        /// The last endpoint that the system knows of.
        /// </summary>
        private static IMobileEndpoint lastKnownEndpoint = null;

        /// <summary>
        /// Attempts to acquire a change EndpointProvider.
        /// </summary>
        /// <param name="partnerId">The partner ID provided on sign-in</param>
        /// <param name="endpoint">The newly-retrieved endpoint, if successful.</param>
        /// <param name="getNew">If the last known endpoint should be ignored</param>
        /// <param name="defaultUrl">The default URL in case it is ommitted</param>
        /// <returns>True if the endpoint was received successfuly and was validated, otherwise false.</returns>
        public static bool TryRequestEndpoint(string partnerId, out IMobileEndpoint endpoint, bool getNew = false, string defaultUrl = "https://hub.example/mobile/api/")
        {
            var client = Hub.Client;

            MobileEndpointRequest request = new MobileEndpointRequest()
            {
                PartnerId = partnerId
            };

            var requestBody = request;

            // If we don't have an endpoint or want refreshed
            lastKnownEndpoint = (getNew ? null : lastKnownEndpoint);
            // The cached endpoint is used unless a refresh is asked for; getNew also clears the
            // cache first, so a failed refresh leaves no endpoint cached.
            if (lastKnownEndpoint == null || getNew)
            {
                // Request it
                try
                {
                    // Task.Run followed by Result blocks the caller until the POST finishes, so
                    // this method must not run where blocking matters.
                    var result = System.Threading.Tasks.Task.Run<ApiClient.ApiResult<string>>(() => { return client.PostJsonAsyncUnauthenticated<MobileEndpointRequest>("endpoint", requestBody); }).Result;
                    if (result != null && Hub.IsSuccessStatusCode(result.StatusCode))
                    {
                        // Get the endpoint
                        var mobileEndpoint = JsonConvert.DeserializeObject<MobileEndpoint>(result.Result);
                        // A response that deserialises to null falls through and returns false
                        // like any other failure.
                        if (mobileEndpoint != null)
                        {
                            // Default the base URL if ommitted and log it
                            if (String.IsNullOrEmpty(mobileEndpoint.BaseUrl))
                            {
                                mobileEndpoint.BaseUrl = defaultUrl;
                                ApplicationUsage.Information("RequestEndpoint", "Endpoint is set to default");
                            }

                            // Default the authentication
                            if (mobileEndpoint.Authentication == null)
                            {
                                // Missing authentication settings fall back to forms
                                // authentication with SSO disabled.
                                mobileEndpoint.Authentication = new Authentication()
                                {
                                    FormsAuthEnabled = true,
                                    FormsAuthSettings = new FormsAuthSettings(),
                                    SsoAuthEnabled = false
                                };
                                ApplicationUsage.Information("RequestEndpoint", "Authentication is set to default");
                            }

                            // Only a validated endpoint is cached, so later calls without getNew
                            // reuse it.
                            lastKnownEndpoint = endpoint = mobileEndpoint;

                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Record a error result
                    ApplicationUsage.RecordError(e);
                }
            }
            else
            {
                endpoint = lastKnownEndpoint;
                return true;
            }

            endpoint = null;
            return false;
        }
    }
}
