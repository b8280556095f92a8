using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Hub.Api
{
    /// <summary>
    /// HTTP client of the hub API. Endpoints are relative to the base URL, bodies are JSON, and
    /// every call carries the partner and product headers; authenticated calls add the token.
    /// </summary>
    public class ApiClient
    {
        public const string PartnerIdHeader = "X-Partner-Id";
        public const string ProductNameHeader = "X-Product-Name";
        public const string ProductVersionHeader = "X-Product-Version";
        public const string AuthorizationHeader = "Authorization";
        public const string AuthorizationScheme = "Token";

        /// <summary>
        /// What the platform supplies to the client: the HTTP client, the identity values and the
        /// reaction to a missing or rejected token.
        /// </summary>
        public interface Implementation
        {
            string GetProductName();

            string GetProductVersion();

            HttpClient CreateHtpClient();

            string GetPartnerId();

            string GetAuthenticationToken();

            void OnNotAuthenticated(bool remote);
        }

        /// <summary>
        /// Status code and body text of a completed call.
        /// </summary>
        public class ApiResult<T>
        {
            public HttpStatusCode StatusCode { get; set; }

            public T Result { get; set; }
        }

        /// <summary>
        /// Status code and unbuffered body stream of a call; the caller disposes the stream.
        /// </summary>
        public class ApiPartialResult
        {
            public HttpStatusCode StatusCode { get; set; }

            public Stream Content { get; set; }
        }

        private readonly Implementation implementation;
        private readonly HttpClient client;
        private Uri baseUri;

        public ApiClient(Implementation implementation, string baseUrl)
        {
            if (implementation == null)
                throw new ArgumentNullException("implementation");
            this.implementation = implementation;
            this.client = implementation.CreateHtpClient();
            this.client.Timeout = TimeSpan.FromSeconds(ApiSettings.Timeout);
            UpdateEndpoint(baseUrl);
        }

        /// <summary>
        /// Points every following call at another base URL.
        /// </summary>
        public void UpdateEndpoint(string baseUrl)
        {
            baseUri = new Uri(baseUrl);
        }

        public Task<ApiResult<string>> GetAsync(string endpoint, bool silent = false)
        {
            return SendForTextAsync(HttpMethod.Get, endpoint, null, true, silent);
        }

        public Task<ApiResult<string>> PostJsonAsync<TData>(string endpoint, TData data, bool silent = false)
        {
            return SendForTextAsync(HttpMethod.Post, endpoint, data, true, silent);
        }

        /// <summary>
        /// Posts without the token, for the calls made before a session exists.
        /// </summary>
        public Task<ApiResult<string>> PostJsonAsyncUnauthenticated<TData>(string endpoint, TData data, bool silent = false)
        {
            return SendForTextAsync(HttpMethod.Post, endpoint, data, false, silent);
        }

        /// <summary>
        /// Posts and returns as soon as the headers arrive; the body is left to the caller as a stream.
        /// </summary>
        public async Task<ApiPartialResult> PostJsonPartialAsync<TData>(string endpoint, TData data, bool silent = false)
        {
            var response = await SendAsync(HttpMethod.Post, endpoint, data, true, HttpCompletionOption.ResponseHeadersRead, silent).ConfigureAwait(false);
            return new ApiPartialResult { StatusCode = response.StatusCode, Content = await response.Content.ReadAsStreamAsync().ConfigureAwait(false) };
        }

        /// <summary>
        /// The headers sent with a call: partner and product (includeDefault) and the token
        /// (includeAuthentication, when there is one).
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetRequestHeaders(bool includeDefault, bool includeAuthentication)
        {
            return GetRequestHeaders(includeDefault, includeAuthentication ? implementation.GetAuthenticationToken() : null);
        }

        private IEnumerable<KeyValuePair<string, string>> GetRequestHeaders(bool includeDefault, string token)
        {
            var headers = new List<KeyValuePair<string, string>>();
            if (includeDefault)
            {
                var partnerId = implementation.GetPartnerId();
                if (!string.IsNullOrEmpty(partnerId))
                    headers.Add(new KeyValuePair<string, string>(PartnerIdHeader, partnerId));
                headers.Add(new KeyValuePair<string, string>(ProductNameHeader, implementation.GetProductName()));
                headers.Add(new KeyValuePair<string, string>(ProductVersionHeader, implementation.GetProductVersion()));
            }
            if (!string.IsNullOrEmpty(token))
                headers.Add(new KeyValuePair<string, string>(AuthorizationHeader, AuthorizationScheme + " " + token));
            return headers;
        }

        private async Task<ApiResult<string>> SendForTextAsync(HttpMethod method, string endpoint, object data, bool authenticated, bool silent)
        {
            using (var response = await SendAsync(method, endpoint, data, authenticated, HttpCompletionOption.ResponseContentRead, silent).ConfigureAwait(false))
                return new ApiResult<string> { StatusCode = response.StatusCode, Result = await response.Content.ReadAsStringAsync().ConfigureAwait(false) };
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string endpoint, object data, bool authenticated, HttpCompletionOption completion, bool silent)
        {
            string token = null;
            if (authenticated)
            {
                token = implementation.GetAuthenticationToken();
                if (string.IsNullOrEmpty(token))
                    implementation.OnNotAuthenticated(false);
            }

            var request = new HttpRequestMessage(method, new Uri(baseUri, endpoint));
            foreach (var header in GetRequestHeaders(true, token))
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            if (data != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

            var response = await client.SendAsync(request, completion).ConfigureAwait(false);
            if (authenticated && response.StatusCode == HttpStatusCode.Unauthorized)
                implementation.OnNotAuthenticated(true);
            if (!silent && !response.IsSuccessStatusCode)
                ApplicationUsage.Debug("Hub API", string.Format("{0} {1}: {2}", method, endpoint, (int)response.StatusCode));
            return response;
        }
    }
}
