using System.IO;
using System.Net;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Api {
    /// <summary>
    /// Contract for the <see cref="HubApiWrapper"/> type.
    /// </summary>
    public interface IHubApiWrapper {
        /// <summary>
        /// Attempts to retrieve data from the Mobile Hub API using the specified <paramref name="endpoint"/>.
        /// </summary>
        /// <param name="endpoint">The relative path to an Hub API.</param>
        /// <param name="responseContent">A <see cref="string"/> that is populated with the response data.</param>
        /// <param name="silent">An optional value indicating whether errors are suppressed if thrown. The default is "false".</param>
        /// <remarks>If the API is Form Specific (such as post data to /1/Forms/{formId}/SubmitData, the SetFormInformation must be called first.</remarks>
        /// <returns>A <see cref="HttpStatusCode"/> that represents the status of the GET request.</returns>
        HttpStatusCode? GetApiData(string endpoint, out string responseContent, bool silent = false);

        /// <summary>
        /// Attempts to post data to the Mobile Hub API using the specified <paramref name="endpoint"/>.
        /// </summary>
        /// <typeparam name="TData">The type of object posted.</typeparam>
        /// <param name="endpoint">The relative path to an Hub API.</param>
        /// <param name="postData">The data to post.</param>
        /// <param name="silent">An optional value indicating whether errors are suppressed if thrown. The default is "false".</param>
        /// <remarks>If the API is Form Specific (such as post data to /1/Forms/{formId}/SubmitData, the SetFormInformation must be called first.</remarks>
        /// <returns>A <see cref="HttpStatusCode"/> that represents the status of the POST request.</returns>
        HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, bool silent = false) where TData : IApiData;

        /// <summary>
        /// Attempts to post data to the Mobile Hub API using the specified <paramref name="endpoint"/>.
        /// </summary>
        /// <typeparam name="TData">The type of object posted.</typeparam>
        /// <param name="endpoint">The relative path to an Hub API.</param>
        /// <param name="postData">The data to post.</param>
        /// <param name="responseContent">The response from the API as a string (usually used for parsing out record IDs).</param>
        /// <param name="silent">An optional value indicating whether errors are suppressed if thrown. The default is "false".</param>
        /// <remarks>If the API is Form Specific (such as post data to /1/Forms/{formId}/SubmitData, the SetFormInformation must be called first.</remarks>
        /// <returns>A <see cref="HttpStatusCode"/> that represents the status of the POST request.</returns>
        HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, out string responseContent, bool silent = false) where TData : IApiData;

        /// <summary>
        /// Attempts to post data to the Mobile Hub API using the specified <paramref name="endpoint"/>.
        /// </summary>
        /// <typeparam name="TData">The type of object posted.</typeparam>
        /// <param name="endpoint">The relative path to an Hub API.</param>
        /// <param name="postData">The data to post.</param>
        /// <param name="responseContent">The response from the API as a stream.</param>
        /// <param name="silent">An optional value indicating whether errors are suppressed if thrown. The default is "false".</param>
        /// <remarks>If the API is Form Specific (such as post data to /1/Forms/{formId}/SubmitData, the SetFormInformation must be called first.</remarks>
        /// <returns>A <see cref="HttpStatusCode"/> that represents the status of the POST request.</returns>
        HttpStatusCode? PostApiData<TData>(string endpoint, TData postData, out Stream responseContent, bool silent = false)
            where TData : IApiData;

        /// <summary>
        /// Attempts to post data to the Mobile Hub API using the specified <paramref name="endpoint"/>.  Unlike the other variations, no authentication values will be used for this calls.
        /// </summary>
        /// <typeparam name="TData">The type of object posted.</typeparam>
        /// <param name="endpoint">The relative path to an Hub API.</param>
        /// <param name="postData">The data to post.</param>
        /// <param name="responseContent">The response from the API as a string (usually used for parsing out record IDs).</param>
        /// <param name="silent">An optional value indicating whether errors are suppressed if thrown. The default is "false".</param>
        /// <remarks>If the API is Form Specific (such as post data to /1/Forms/{formId}/SubmitData, the SetFormInformation must be called first.</remarks>
        /// <returns>A <see cref="HttpStatusCode"/> that represents the status of the POST request.</returns>
        HttpStatusCode? PostApiDataUnauthenticated<TData>(string endpoint, TData postData, out string responseContent, bool silent = false) where TData : IApiData;
    }
}
