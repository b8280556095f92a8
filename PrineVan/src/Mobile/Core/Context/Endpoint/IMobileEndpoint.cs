/*
 * Server endpoint: BaseUrl, Version, the UgradeRequired flag and its IAuthentication settings.
 */
namespace PrineVan.Mobile.Core.Context.Endpoint
{
    using System;

    public interface IMobileEndpoint
    {
        string BaseUrl { get; }

        string Version { get; }

        bool UgradeRequired { get; }

        IAuthentication Authentication { get; }
    }
}
