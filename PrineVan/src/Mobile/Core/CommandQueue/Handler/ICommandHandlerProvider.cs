namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    using PrineVan.Mobile.Core.CommandQueue.Command;
    using PrineVan.Mobile.Core.Configuration;

    /// <summary>
    /// This provides an interface for getting access to Command Handlers.
    /// </summary>
    public interface ICommandHandlerProvider
    {
        /// <summary>
        /// Returns false when no handler exists for the command's type.
        /// </summary>
        bool TryGetCommandHandler(IRegisteredCommand command, IApplication application, out ICommandHandler handler);
    }
}
