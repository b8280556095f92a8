/*
 * Provides one shared request handler that posts a command's request data to its endpoint and
 * reports that it does not wait for a response. Instance creates the handler on first read, and
 * the private constructor stops other code from making more.
 */
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using System.Net;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class NetworkCommandRequestHandler : INetworkCommandRequestHandler
    {
        private static INetworkCommandRequestHandler instance;
        bool INetworkCommandRequestHandler.WaitForResponse
        {
            get
            {
                // Exposed only through the explicit interface member, so it can be read only via
                // an INetworkCommandRequestHandler reference.
                return false;
            }
        }

		private NetworkCommandRequestHandler()
		{
		}

        public HttpStatusCode? ExecuteNetworkRequest<TRequestData>(INetworkRequest request, TRequestData requestData, out string responseContent)
            where TRequestData : IApiData
        {
            // A null request returns no status code and null content, and nothing is posted.
            if(request == null)
            {
                responseContent = null;
                return null;
            }
            // Returns the status code from PostApiData and passes its response body back through
            // responseContent.
            return Hub.PostApiData<TRequestData>(request.Endpoint, requestData, out responseContent, false);
        }

        /// <summary>
        /// Does nothing here; it is virtual, so subclasses may override it.
        /// </summary>
        public virtual void CancelOngoingRequest(INetworkRequest request)
        {
        }

		public static INetworkCommandRequestHandler Instance
		{
			get
			{
				if (instance == null) 
				{
                    instance = new NetworkCommandRequestHandler();
				}

                return instance;
			}
		}
	}
}
