namespace PrineVan.Mobile.Core.CommandQueue
{
    /// <summary>
    /// Lifecycle of a queued command.
    /// </summary>
    public enum CommandState
    {
        Pending,
        Running,
        Failed,
        Succeeded,

        // Other names for the same states; a waiting command is a pending one with a delay.
        Completed = Succeeded,
        Success = Succeeded,
        Waiting = Pending,
    }
}
