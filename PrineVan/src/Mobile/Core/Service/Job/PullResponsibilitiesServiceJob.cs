/*
 * Each run queues a new PullResponsibilitiesCommand and ignores the application argument, even
 * when it is null.
 */
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;

namespace PrineVan.Mobile.Core.Service.Job
{
    public class PullResponsibilitiesServiceJob : IServiceJob
    {
        public void PerformJob(IApplication application)
        {
            CommandRegistrar.RegisterCommand(new PullResponsibilitiesCommand());
        }
    }
}
