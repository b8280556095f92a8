using System;
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Hub.Context {
    /// <summary>
    /// Defines a shape for objects that are used to persist a context.
    /// </summary>
    public interface IPersistenceData {
        /// <summary>
        /// Gets a <see cref="AuthenticationMode"/> value indicating the authentication mode.
        /// </summary>
        AuthenticationMode AuthenticationMode { get; }

        /// <summary>
        /// Gets the partner identifier for the current context.
        /// </summary>
        string PartnerId { get; }

        /// <summary>
        /// Gets the username for the current context.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Gets the identity token for the current context.
        /// </summary>
        string Token { get; }

        /// <summary>
        /// Gets the date the token was issued in UTC.
        /// </summary>
        DateTime? Issued { get; }

        /// <summary>
        /// Gets the expiration of the token in UTC.
        /// </summary>
        DateTime? Expires { get; }

        /// <summary>
        /// Gets the identifier of the user in the local system that the token was assigned to.
        /// </summary>
        Guid? UserIdentifier { get; }
    }
}
