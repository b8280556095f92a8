using System;

namespace PrineVan.Mobile.Hub.CommandQueue.Command.Networking {
    /// <summary>
    /// Contract for the <see cref="NetworkRequest"/> instances.
    /// </summary>
    public interface INetworkRequest {
        /// <summary>
        /// Gets the unique identifier for this request.
        /// </summary>
        int RequestId { get; }

        /// <summary>
        /// Gets the unique identifier for the command from which this request was initiated.
        /// </summary>
        int InitiatingCommandId { get; }

        /// <summary>
        /// Gets the relative path or URL for the request.
        /// </summary>
        string Endpoint { get; }

        /// <summary>
        /// Gets the date the request was initiated.
        /// </summary>
        DateTime RequestDate { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the request has been processed.
        /// </summary>
        bool Processed { get; }

        /// <summary>
        /// Marks the request as processed;
        /// </summary>
        void MarkProcessed();
    }
}
