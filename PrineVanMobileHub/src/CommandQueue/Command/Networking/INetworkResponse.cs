using System;
using System.Net;

namespace PrineVan.Mobile.Hub.CommandQueue.Command.Networking {
    /// <summary>
    /// Contract for the <see cref="NetworkResponse"/> type.
    /// </summary>
    public interface INetworkResponse {
        /// <summary>
        /// Gets the unique identifier for this response.
        /// </summary>
        int ResponseId { get; }

        /// <summary>
        /// Gets the unique identifier for the command from which this response was initiated.
        /// </summary>
        int InitiatingCommandId { get; }

        /// <summary>
        /// Gets the HTTP status code from the request.
        /// </summary>
        HttpStatusCode? StatusCode { get; }

        /// <summary>
        /// Gets the string contents of the response.
        /// </summary>
        string ResponseContent { get; }

        /// <summary>
        /// Gets the date/time of the response.
        /// </summary>
        DateTime ResponseDate { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the response has been processed.
        /// </summary>
        bool Processed { get; }

        /// <summary>
        /// Marks the response as processed;
        /// </summary>
        void MarkProcessed();
    }
}
