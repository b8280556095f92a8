namespace PrineVan.Mobile.Core.CommandQueue
{
    /// <summary>
    /// Provides the resulting state of a registration attempt.
    /// </summary>
    public enum RegisterCommandResult
    {
        Registered,
        NotRegistered,
        Duplicate,

        // Other names for the same results.
        NewCommandQueued = Registered,
        CommandAlreadyQueued = Duplicate,
        AlreadyExists = NotRegistered,
        Error = NotRegistered,
    }
}
