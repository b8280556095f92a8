/*
 * Lets callers that depend on IHubApiWrapper reach the static Hub API. Each instance method
 * forwards unchanged to the Hub member of the same name, so return values, out results and the
 * silent flag behave exactly as they do there. One shared instance is exposed, created lazily and
 * replaceable through its setter.
 */
using System.IO;
using System.Net;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Api
{
    /// <summary>
    /// Instance face of the static <see cref="Hub"/> API, for code that takes an <see cref="IHubApiWrapper"/>.
    /// </summary>
    public class HubApiWrapper : IHubApiWrapper
    {
        private static IHubApiWrapper instance;

        public static IHubApiWrapper Instance
        {
            // Built on first read if nothing was assigned; assigning null makes the next read
            // build a fresh wrapper.
            get { return instance ?? (instance = new HubApiWrapper()); }
            set { instance = value; }
        }

        /// <summary>
        /// Hub's own ApiClient, for calls outside the forwarding methods.
        /// </summary>
        public static ApiClient Client
        {
            get { return Hub.Client; }
        }

        public static bool IsSuccessStatusCode(HttpStatusCode statusCode)
        {
            return Hub.IsSuccessStatusCode(statusCode);
        }

        public HttpStatusCode? GetApiData(string endpoint, out string responseContent, bool silent = false)
        {
            return Hub.GetApiData(endpoint, out responseContent, silent);
        }

        public HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, bool silent = false) where TData : IApiData
        {
            return Hub.PostApiData(endpoint, postData, silent);
        }

        public HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, out string responseContent, bool silent = false) where TData : IApiData
        {
            return Hub.PostApiData(endpoint, postData, out responseContent, silent);
        }

        public HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, out Stream responseContent, bool silent = false) where TData : IApiData
        {
            return Hub.PostApiData(endpoint, postData, out responseContent, silent);
        }

        /// <summary>
        /// Forwards to the post that goes out without the token.
        /// </summary>
        public HttpStatusCode? PostApiDataUnauthenticated<TData>(string endpoint, TData postData, out string responseContent, bool silent = false) where TData : IApiData
        {
            return Hub.PostApiDataUnauthenticated(endpoint, postData, out responseContent, silent);
        }
    }
}
