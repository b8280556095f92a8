/*
 * Wraps another network request handler so that replies for chosen endpoints can be faked while
 * every other request passes through to the wrapped handler. Canned replies come from one static
 * dictionary keyed by endpoint and shared by all instances, so entries added anywhere affect every
 * wrapper.
 */
using System;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using System.Net;
using PrineVan.Mobile.Hub.Api.Data;
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class TestNetworkCommandRequestHandler: INetworkCommandRequestHandler
    {
        private int failedCount = 0;

        /// <summary>
        /// Gets our base handler.
        /// </summary>
        protected INetworkCommandRequestHandler BaseHandler { get; private set; }

        public TestNetworkCommandRequestHandler(INetworkCommandRequestHandler baseHandler)
        {
            this.BaseHandler = baseHandler;
        }

        bool INetworkCommandRequestHandler.WaitForResponse
        {
            get
            {
                return BaseHandler.WaitForResponse;
            }
        }

        /// <summary>
        /// A null request gives a null status and null content without reaching the wrapped
        /// handler.
        /// </summary>
        public HttpStatusCode? ExecuteNetworkRequest<TRequestData>(INetworkRequest request, TRequestData requestData, out string responseContent) where TRequestData : IApiData
        {
            if (request == null)
            {
                responseContent = null;
                return null;
            }

            if (TestResponses != null && TestResponses.ContainsKey(request.Endpoint))
            {
                // This blocks the calling thread for five seconds before each canned reply.
                System.Threading.Tasks.Task.Delay(5000).Wait();

                responseContent = TestResponses[request.Endpoint].Item2;

                // The failure counter belongs to this instance: calls 1 to 3 throw, call 4 returns
                // the canned status and resets the counter, so the cycle repeats.
                if (responseContent == "Too Far Sentinel")
                {
                    ++failedCount;
                    if (failedCount < 4)
                        throw new WebException();
                    failedCount = 0;
                }

                return TestResponses[request.Endpoint].Item1;
            }

            return BaseHandler.ExecuteNetworkRequest<TRequestData>(request, requestData, out responseContent);
        }

        public void CancelOngoingRequest(INetworkRequest request)
        {

        }

        private static IDictionary<string, Tuple<HttpStatusCode, String>> testResponses = null;

        /// <summary>
        /// Item1 is the returned status and Item2 the response body.
        /// </summary>
        public static IDictionary<string, Tuple<HttpStatusCode, String>> TestResponses
        {
            get
            {
                if (testResponses == null)
                    testResponses = new Dictionary<string, Tuple<HttpStatusCode, string>>();
                return testResponses;
            }
        }
    }

}
