/*
 * Presents sync state backed by a repository: StorageKey reads the current key from it on each
 * access, and the tracker interface records another sync object's current key as this one's
 * previous key. A null repository, a missing key or an empty key leads to null reads and no write.
 */
namespace PrineVan.Mobile.Core.Context.SyncInformation
{
	public class SyncInformation : ISyncInformation, IHistoricalSyncInformationDataTracker
	{
		public string StorageKey
		{
			get
			{
				// Not cached, so a key changed in the repository shows on the next read.
				return GetStorageKey();
			}
		}

		protected ISyncInformationDataRepository Repository { get; private set; }

		public SyncInformation(ISyncInformationDataRepository repository)
		{
			Repository = repository;
		}

		public string GetStorageKey()
		{
			string storageKey;

			if (Repository != null &&
				Repository.TryGetStorageKey(out storageKey))
			{
				return storageKey;
			}

			return null;
		}

		void IHistoricalSyncInformationDataTracker.Track(ISyncInformation syncInformation)
		{
			if (syncInformation != null &&
				!string.IsNullOrEmpty(syncInformation.StorageKey) &&
				Repository != null)
			{
				Repository.TrySetPreviousStorageKey(syncInformation.StorageKey);
			}
		}

		string IHistoricalSyncInformationDataTracker.GetPreviousStorageKey()
		{
			string storageKey;

			if (Repository != null &&
				Repository.TryGetPreviousStorageKey(out storageKey))
			{
				return storageKey;
			}

			return null;
		}
	}
}
