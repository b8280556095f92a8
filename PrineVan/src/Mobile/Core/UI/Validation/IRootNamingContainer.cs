/*
 * A container that carries a single root title string.
 */
using PrineVan.Mobile.Core.UI.Container;

namespace PrineVan.Mobile.Core.UI.Validation
{
    public interface IRootNamingContainer : IContainerControl
    {
        string RootTitle { get; }
    }
}
