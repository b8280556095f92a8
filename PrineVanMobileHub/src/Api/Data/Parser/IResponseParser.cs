namespace PrineVan.Mobile.Hub.Api.Data.Parser {
    /// <summary>
    /// Defines a component that parses data of a specific type.
    /// </summary>
    public interface IResponseParser<TResponse> {
        /// <summary>
        /// Attempts to parse the specified <paramref name="response"/>.
        /// </summary>
        /// <param name="response">The response to process.</param>
        /// <returns>A value indicating whether the process was successful.</returns>
        bool TryParseResponse(TResponse response);
    }
}
