namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    using System;

    using PrineVan.Mobile.Core.CommandQueue;

    /// <summary>
    /// This interface defines the operations available on a command that has been registered with the command queue.
    /// </summary>
    public interface IRegisteredCommand
    {
        /// <summary>
        /// A unique identifier for each command.
        /// </summary>
        int CommandId { get; set; }

        /// <summary>
        /// Represents the current state of a command which provides detail as to whether a command has run, still running or failed.
        /// </summary>
        CommandState State { get; set; }

        /// <summary>
        /// Indicates the execution priority of this command.
        /// </summary>
        Priority Priority { get; set; }

        /// <summary>
        /// Provides an identifier for the CommandHandler that will execute the command.
        /// </summary>
        string CommandType { get; set; }

        /// <summary>
        /// A string containing the command parameters.  This string will be passed to the CommandHandler upon start execution.
        /// </summary>
        string Parameters { get; set; }

        /// <summary>
        /// If non-null, this command will not be started until after the specified point in time.
        /// </summary>
        DateTime? DelayUntil { get; set; }

        /// <summary>
        /// Saves changes made to the command's properties; returns whether the save succeeded.
        /// </summary>
        bool CommitChanges();
    }
}
