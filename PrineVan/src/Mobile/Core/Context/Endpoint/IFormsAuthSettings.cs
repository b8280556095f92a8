namespace PrineVan.Mobile.Core.Context.Endpoint
{
    /// <summary>
    /// The settings of forms authentication; no member is read through it.
    /// </summary>
    public interface IFormsAuthSettings
    {
    }
}
