/*
 * Single sign-on settings, listing the available identity providers.
 */
namespace PrineVan.Mobile.Core.Context.Endpoint
{
    using System.Collections.Generic;

    public interface ISsoAuthSettings
    {
        IEnumerable<IIdentityProvider> IdentityProviders { get; }
    }
}
