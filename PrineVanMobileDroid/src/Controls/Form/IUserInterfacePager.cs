/*
 * Moves between user interface pages forward, back, or directly by identifier.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    public interface IUserInterfacePager
    {
        void ShowNextUserInterfacePage();
        void ShowPreviousUserInterfacePage();
        void ShowUserInterface(string identifier);
    }
}
