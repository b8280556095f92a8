/*
 * Wraps one IRegisteredCommand: IsReadyToExecute gates it, Execute returns a CommandHandlerResult,
 * HandleSuccess and HandleFailure follow, and the handler is disposable.
 */
namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    using System;
    using System.Threading;

    using PrineVan.Mobile.Core.CommandQueue.Command;
    using PrineVan.Mobile.Core.CommandQueue;

    public interface ICommandHandler : IDisposable
    {
        IRegisteredCommand Command { get; }

        bool IsReadyToExecute();

        CommandHandlerResult Execute(CancellationToken cancellation);

        void HandleSuccess();

        void HandleFailure();
    }
}
