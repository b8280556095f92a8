/*
 * An updater that says whether it is ready and carries out an update.
 */
namespace PrineVan.Mobile.Core.Updater
{
    public interface IPerformUpdates
    {
        bool IsReady();

        void Update();
    }
}
