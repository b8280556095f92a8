/*
 * Reports whether this control supplies the primary date.
 */
namespace PrineVan.Mobile.Core.UI.Container
{
    public interface IDateProvider
    {
        bool IsPrimaryDate { get; }
    }
}
