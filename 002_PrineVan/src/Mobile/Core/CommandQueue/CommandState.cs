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
    }
}
