/*
 * Tries to handle one usage event, reporting through the bool whether it did.
 */
namespace PrineVan.Mobile.Core.Usage
{
    public interface IApplicationUsageEventHandler
    {
        bool TryHandleEvent(IApplicationUsageEvent usageEvent);
    }
}
