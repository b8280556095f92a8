using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Context.SyncInformation
{
    /// <summary>
    /// Sync information provider.
    /// </summary>
	public class SyncInformationProvider : ISyncInformationProvider
	{
		/// <summary>
		/// Gets the sync information repository.
		/// </summary>
		/// <value>The sync information repository.</value>
		protected internal ISyncInformationDataRepository SyncInformationDataRepository { get; private set; }

		/// <summary>
		/// Gets or sets the API.
		/// </summary>
		/// <value>The API.</value>
		internal IHubApiWrapper Api { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncInformationProvider"/> class.
        /// </summary>
        /// <param name="syncInformationDataRepository">Sync infomration data repository.</param>
		public SyncInformationProvider (ISyncInformationDataRepository syncInformationDataRepository)
		{
			SyncInformationDataRepository = syncInformationDataRepository;
			// This defaults to the shared wrapper. The internal setter allows another wrapper to
			// be substituted.
			this.Api = HubApiWrapper.Instance;
		}

        /// <summary>
        /// Load the application context.
        /// </summary>
        /// <returns>The application context.</returns>
		public ISyncInformation Load ()
		{
			// Each call builds a new object over the same repository, so this method caches
			// nothing itself.
			return new global::PrineVan.Mobile.Core.Context.SyncInformation.SyncInformation (SyncInformationDataRepository);
		}

        /// <summary>
        /// Persist the specified application context.
        /// </summary>
        /// <param name="syncInformation">application context.</param>
		public void Persist (ISyncInformation syncInformation)
		{
			// Only the storage key is stored. A null value, an empty key or a missing repository
			// does nothing.
			if (syncInformation != null
				&& !string.IsNullOrEmpty (syncInformation.StorageKey)
				&& SyncInformationDataRepository != null) {
				SyncInformationDataRepository.TrySetStorageKey (syncInformation.StorageKey);
			}
		}

        /// <summary>
        /// Requests the remote sync information.
        /// </summary>
        /// <returns><c>true</c> if we obtained remote sync information, <c>false</c> otherwise.</returns>
        /// <param name="context">The application context.</param>
        /// <param name="syncInformation">Sync information.</param>
        public virtual bool TryRequestRemoteSyncInformation(IApplicationContext context,
                                                            out ISyncInformation syncInformation)
		{
			try {
                string responseContent = null;

				// The lambda captures responseContent. It is assigned on the pool thread and read
				// here only after Result has waited for the call to finish.
				var apiResult = Task.Run<System.Net.HttpStatusCode?> (
                    () => Api.GetApiData ("syncinformation", out responseContent)).Result;
				
				if (apiResult != null
				    && HubApiWrapper.IsSuccessStatusCode(apiResult.Value)
				    && !string.IsNullOrEmpty(responseContent))
					{
						var info = JsonConvert.DeserializeObject<SyncInformationResponse> (responseContent);

						if (info != null) {
							syncInformation = info;
							return true;
						}
					}
			} catch (Exception ex) {
				ApplicationUsage.RecordError (ex, "Failed requesting remote sync info.");
			}

			// Reached on a non-success status, an empty body, null deserialization or any
			// exception, which is logged rather than thrown.
			syncInformation = null;
			return false;
		}
	}
}
