/*
 * Sends the user to a screen by its identifier, or reloads a record at a named tab.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
    public interface IRedirectProvider
    {
        void RedirectToScreen(string screenIdentifier);

        void ReloadToTab(RecordEntity record, string tabName);
    }
}
