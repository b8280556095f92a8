/*
 * Lets a control be switched to a horizontal layout.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    public interface ICanBeHorizontal
    {
        void SetAsHorizontal();
    }
}
