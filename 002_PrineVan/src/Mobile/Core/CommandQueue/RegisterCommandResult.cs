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
    }
}
