namespace PrineVan.Mobile.Core.Context
{
    using Newtonsoft.Json;

    /// <summary>
    /// Login modes matching the Forms and SSO endpoint settings.
    /// </summary>
    public enum AuthenticationMode
    {
        Forms,
        SSO,

        // Other spellings of single sign-on.
        Sso = SSO,
        Federated = SSO,
    }
}
