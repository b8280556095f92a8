/*
 * A handler that only waits: ExecuteCommand blocks its thread for 190 seconds, or until the
 * cancellation token fires, logging before and after. Cancellation is caught and logged here, so
 * it returns Success whether the wait ran out or was cancelled.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    public class TestCommandHandler : BaseCommandHandler
    {
        public TestCommandHandler(CommandEntity command, IApplication application)
            : base(command, application)
        { }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            try
            {
                ApplicationUsage.Debug("TestCommandHandler", "Starting execution");

                // GetResult rethrows the cancellation as TaskCanceledException rather than
                // AggregateException, which lets the catch below match it and keeps it from
                // reaching the base Execute.
                Task.Delay(190000, cancellation).GetAwaiter().GetResult();

                DateTime i = DateTime.Now;
                ApplicationUsage.Debug("TestCommandHandler", "Dalayed until " + i.ToString());
            }
            catch (TaskCanceledException)
            {
                ApplicationUsage.Debug("TestCommandHandler", "Cancellation captured");
            }

            return CommandHandlerResult.Success;
        }
    }
}
