/*
 * Gives the action controls for a form container, or the control for one configured form action.
 */
using PrineVan.Mobile.Core.UI.Container;
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions
{
    public interface IActionProvider
    {
        IEnumerable<FormActionControl> GetActionsForForm(IFormContainerControl form);

        FormActionControl GetAction(IFormAction formAction);
    }
}
