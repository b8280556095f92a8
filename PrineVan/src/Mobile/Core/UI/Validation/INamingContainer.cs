/*
 * A container that gives its title as a sequence of strings.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.UI.Container;

namespace PrineVan.Mobile.Core.UI.Validation
{
    public interface INamingContainer : IContainerControl
    {
        IEnumerable<string> GetContainerTitle();
    }
}
