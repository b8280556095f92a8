/*
 * Which login modes an endpoint allows, each flag paired with its settings: forms authentication
 * and single sign-on.
 */
namespace PrineVan.Mobile.Core.Context.Endpoint
{
    public interface IAuthentication
    {
        bool FormsAuthEnabled { get; }

        IFormsAuthSettings FormsAuthSettings { get; }

        bool SsoAuthEnabled { get; }

        ISsoAuthSettings SsoAuthSettings { get; }
    }
}
