/*
 * Lets a form control be asked to take input focus.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    public interface IFocusableControl
    {
        void RequestFocus();
    }
}
