/*
 * Low is -10, Normal 0 and High 10; the other names alias these.
 */
namespace PrineVan.Mobile.Core.CommandQueue
{
    public enum Priority
    {
        Normal = 0,
        Low = -10,
        High = 10,

        Regular = Normal,
        MobileUserInitiated = High,
    }
}
