/*
 * Each run queues a new configuration check command for the application, passing false as its
 * second argument; a null application queues nothing.
 */
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;

namespace PrineVan.Mobile.Core.Service.Job
{
    public class HasConfigurationUpdatedServiceJob : IServiceJob
    {
        public void PerformJob(IApplication application)
        {
            if (application == null)
            {
                return;
            }

            CommandRegistrar.RegisterCommand(new HasConfigurationUpdatedCommand(application, false));
        }
    }
}
