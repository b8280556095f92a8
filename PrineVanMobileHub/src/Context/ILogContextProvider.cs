namespace PrineVan.Mobile.Hub.Context {
    /// <summary>
    /// Contract for the <see cref="LogContextProvider"/> type.
    /// </summary>
    public interface ILogContextProvider {
        /// <summary>
        /// Gets the log context from inbound node.
        /// </summary>
        /// <returns>A string that represents the log context.</returns>
        string GetContext();
    }
}
