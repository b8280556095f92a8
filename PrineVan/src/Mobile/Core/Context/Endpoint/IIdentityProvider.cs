/*
 * An identity provider listed in ISsoAuthSettings, with its Name and InitiateUrl.
 */
namespace PrineVan.Mobile.Core.Context.Endpoint
{
    public interface IIdentityProvider
    {
        string Name { get; }

        string InitiateUrl { get; }
    }
}
