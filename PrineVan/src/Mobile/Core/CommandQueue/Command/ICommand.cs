/*
 * An unqueued command: its type, parameter string and duplicate rules; Persist registers it at a
 * Priority.
 */
namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public interface ICommand : IDuplicateHandler<IRegisteredCommand>
    {
        bool AllowDuplicates { get; }

        string CommandType { get; }

        string Parameters { get; }

        IRegisteredCommand Persist(Priority priority);
    }
}
