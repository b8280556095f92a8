namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    /// <summary>
    /// Provides the possible results returned from a Command Handler 
    /// after executing a command.
    /// </summary>
    public enum CommandHandlerResult
    {
        /// <summary>
        /// Command has executed successfully
        /// </summary>
        Success,

        /// <summary>
        /// The command has executed, but the result is not considered a success
        /// e.g., a push command has executed against the server, but the 
        /// server returned an error.
        /// </summary>
        Failed,

        /// <summary>
        /// Either an exception occurred or the command is invalid.
        /// e.g., A push command was attempted, but there is no network access.
        /// </summary>
        Error,

        /// <summary>
        /// The command was cancelled.
        /// </summary>
        Cancelled,

        /// <summary>
        /// The command took too long to execute and timed out.
        /// </summary>
        TimedOut,

        /// <summary>
        /// The server gave no usable answer yet; the command is to be tried again later.
        /// </summary>
        WaitingForResponse,
    }
}
