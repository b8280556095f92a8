using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    /// Contract for a provider of <see cref="RecordRequest"/> instances.
    /// </summary>
    public interface IRecordRequestProvider {
        /// <summary>
        /// Creates an instance of a may request.
        /// </summary>
        /// <param name="record">The record for which the request will be mapped.</param>
        RecordRequest CreateRecordRequest(RecordEntity record);

        /// <summary>
        /// Builds a new request from an existing one and the given record. Returns a RecordRequest,
        /// so callers should use the returned instance.
        /// </summary>
        RecordRequest UpdateRecordRequest(RecordRequest request, RecordEntity record);
    }
}
