/*
 * Wraps a shared, settable ApiClient in static calls for GET and JSON POST requests. Each
 * asynchronous client call is run on the thread pool and waited on, so the caller gets a result
 * synchronously. Every request method follows the same pattern. It returns a null status code and
 * null content when there is no client, no payload or an exception. It records the exception in
 * application usage unless the caller asked for silence. IsSuccessStatusCode is an extension for
 * checking the codes these methods return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub
{
    public static class Hub
    {
        /// <summary>
        /// Shared by every request method here; while it is null, GetApiData and the PostApiData
        /// variants send nothing and return null.
        /// </summary>
        public static ApiClient Client { get; set; }

        public static HttpStatusCode? GetApiData(String endpoint, out String responseContent, Boolean silent = false)
        {
            HttpStatusCode? statusCode = null;
            responseContent = null;
            if (Client != null)
            {
                try
                {
                    // Task.Run starts the client call on the thread pool before .Result blocks, so
                    // the wait is not on the caller's synchronization context. A failed task
                    // surfaces here as an AggregateException, which the catch below handles.
                    var response = Task.Run(() => Client.GetAsync(endpoint, silent)).Result;
                    statusCode = response.StatusCode;
                    responseContent = response.Result;
                }
                catch (Exception e)
                {
                    // silent is also passed to the client; here it only stops the failure being
                    // recorded, and the caller sees a null status code either way.
                    if (!silent)
                    {
                        ApplicationUsage.RecordError(e, "Hub API GET", "Endpoint: " + endpoint);
                    }
                }
            }
            return statusCode;
        }

        public static HttpStatusCode? PostApiData<TData>(String endpoint, TData postData, Boolean silent = false) where TData : IApiData
        {
            String result;
            // Discards the response body by delegating to the string overload with a throwaway out
            // variable.
            return PostApiData(endpoint, postData, out result, silent);
        }

        public static HttpStatusCode? PostApiData<TData>(String endpoint, TData postData, out String responseContent, Boolean silent = false) where TData : IApiData
        {
            HttpStatusCode? statusCode = null;
            responseContent = null;
            // A null payload is treated like a missing client: nothing is sent and null is
            // returned.
            if (Client != null && postData != null)
            {
                try
                {
                    var response = Task.Run(() => Client.PostJsonAsync(endpoint, postData, silent)).Result;
                    statusCode = response.StatusCode;
                    responseContent = response.Result;
                }
                catch (Exception e)
                {
                    if (!silent)
                    {
                        ApplicationUsage.RecordError(e, "Hub API POST for " + typeof(TData).Name, "Endpoint: " + endpoint);
                    }
                }
            }
            return statusCode;
        }

        public static HttpStatusCode? PostApiData<TData>(String endpoint, TData postData, out Stream responseContent, Boolean silent = false) where TData : IApiData
        {
            HttpStatusCode? statusCode = null;
            responseContent = null;
            if (Client != null && postData != null)
            {
                try
                {
                    // Unlike the string overloads, this hands back the response's Content stream
                    // instead of its Result text.
                    var response = Task.Run(() => Client.PostJsonPartialAsync(endpoint, postData, silent)).Result;
                    statusCode = response.StatusCode;
                    responseContent = response.Content;
                }
                catch (Exception e)
                {
                    if (!silent)
                    {
                        ApplicationUsage.RecordError(e, "Hub API POST for " + typeof(TData).Name, "Endpoint: " + endpoint);
                    }
                }
            }
            return statusCode;
        }

        public static HttpStatusCode? PostApiDataUnauthenticated<TData>(String endpoint, TData postData, out String responseContent, Boolean silent = false) where TData : IApiData
        {
            HttpStatusCode? statusCode = null;
            responseContent = null;
            if (Client != null && postData != null)
            {
                try
                {
                    var response = Task.Run(() => Client.PostJsonAsyncUnauthenticated(endpoint, postData, silent)).Result;
                    statusCode = response.StatusCode;
                    responseContent = response.Result;
                }
                catch (Exception e)
                {
                    if (!silent)
                    {
                        ApplicationUsage.RecordError(e, "Hub API POST for " + typeof(TData).Name, "Endpoint: " + endpoint);
                    }
                }
            }
            return statusCode;
        }

        public static IEnumerable<KeyValuePair<String, String>> GetRequestHeaders(Boolean includeDefault)
        {
            // Unlike the request methods there is no null check, so Client must be set before this
            // is called.
            return Client.GetRequestHeaders(includeDefault, true);
        }

        /// <summary>
        /// Determines if the given HttpStatusCode is a success response
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns>True if the statusCode is between 200 and 299</returns>
        public static Boolean IsSuccessStatusCode(this HttpStatusCode statusCode)
        {
            // Casting to Int32 lets any numeric code be range-tested; for example, 204 gives true
            // and 304 gives false.
            var code = (Int32)statusCode;
            return code >= 200 && code <= 299;
        }
    }
}
