/*
 * Try-pattern lookup of the mobile endpoint for a partner id.
 */
namespace PrineVan.Mobile.Core.Context.Endpoint
{
    using System;

    public interface IMobileEndpointProvider
    {
        bool TryGetMobileEndpoint(String partnerId, out IMobileEndpoint endpoint);
    }
}
