/*
 * Turns an action control into its mobile action control.
 */
namespace PrineVan.Mobile.Core.UI.Actions
{
    public interface IActionUIBuilder
    {
        IMobileFormActionControl BuildAction(FormActionControl action);
    }
}
