/*
 * A unit of work that runs against the application object passed to it.
 */
namespace PrineVan.Mobile.Core.Service.Job
{
    public interface IServiceJob
    {
        void PerformJob(IApplication application);
    }
}
