/*
 * A service job that can also be told to stop, beyond PerformJob.
 */
using PrineVan.Mobile.Core.Service.Job;

namespace PrineVan.Mobile.Core.Service
{
    public interface IStoppableServiceJob : IServiceJob
    {
        void Stop();
    }
}
