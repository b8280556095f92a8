/*
 * Marks service jobs whose running work can be asked to stop.
 */
namespace PrineVan.Mobile.Core.Service.Job
{
    public interface IStoppableServiceJob : IServiceJob
    {
        void Stop();
    }
}
