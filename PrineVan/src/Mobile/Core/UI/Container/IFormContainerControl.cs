/*
 * A container that is a whole form: it shows a child container by name and holds the form's action
 * controls.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.UI.Actions;

namespace PrineVan.Mobile.Core.UI.Container
{
    public interface IFormContainerControl : IContainerControl
    {
        void DisplayChildContainer(string name);

        ICollection<FormActionControl> FormActions { get; }
    }
}
