/*
 * Turns the display of validation on or off.
 */
namespace PrineVan.Mobile.Core.UI.Validation
{
    public interface IShowValidation
    {
        void ShowValidation(bool showValidation);
    }
}
