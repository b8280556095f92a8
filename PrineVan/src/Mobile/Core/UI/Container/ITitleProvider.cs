/*
 * Reports whether this control supplies the primary title.
 */
namespace PrineVan.Mobile.Core.UI.Container
{
    public interface ITitleProvider
    {
        bool IsPrimaryTitle { get; }
    }
}
