using System.Net;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler {
    /// <summary>
    /// Defines a component used to process network requests.
    /// </summary>
    public interface INetworkCommandRequestHandler {
        /// <summary>
        /// Gets a value indicating whether to wait for a response from the request.
        /// </summary>
        bool WaitForResponse { get; }

        /// <summary>
        /// Executes the request using the API wrapper.
        /// </summary>
        /// <typeparam name="TRequestData">The type of data used in the request.</typeparam>
        /// <param name="request">The request to execute.</param>
        /// <param name="requestData">The data to include in the request.</param>
        /// <param name="responseContent">A string in which the response will be placed.</param>
        HttpStatusCode? ExecuteNetworkRequest<TRequestData>(INetworkRequest request, TRequestData requestData, out string responseContent) where TRequestData : IApiData;

        /// <summary>
        /// Cancels the pending request.
        /// </summary>
        /// <param name="request">The request to cancel.</param>
        void CancelOngoingRequest(INetworkRequest request);
    }
}
