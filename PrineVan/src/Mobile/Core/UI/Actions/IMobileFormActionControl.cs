namespace PrineVan.Mobile.Core.UI.Actions
{
    /// <summary>
    /// The platform control built for a form action.
    /// </summary>
    public interface IMobileFormActionControl
    {
    }
}
