using System;

namespace PrineVan.Mobile.Hub.Context {
    /// <summary>
    /// Defines a shape for objects that provide information about the current identity.
    /// </summary>
    public interface IIdentityContext {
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
        /// Gets the identifier of the user in the local system that the token was assigned to.
        /// </summary>
        Guid? UserIdentifier { get; }
    }
}
