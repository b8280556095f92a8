/*
 * Tracks containers; the in keyword makes it contravariant, so a tracker for a base type also
 * accepts derived ones.
 */
namespace PrineVan.Mobile.Core.UI.Container.Tracker
{
    public interface IContainerTracker<in TContainerType> where TContainerType : class
    {
        void TrackContainer(TContainerType container);

        void ContainerTracked(TContainerType container);
    }
}
