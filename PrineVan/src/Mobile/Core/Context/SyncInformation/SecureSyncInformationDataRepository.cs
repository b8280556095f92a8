/*
 * Keeps the current and previous sync storage keys as separate entries in a secure storage
 * provider. Reads treat a missing provider, a failed lookup or an empty stored value alike,
 * returning false with a null key; writes refuse a null provider or empty key before calling the
 * store, and otherwise pass on the store's own success flag.
 */
using PrineVan.Mobile.Core.Security;

namespace PrineVan.Mobile.Core.Context.SyncInformation
{
	public class SecureSyncInformationDataRepository : ISyncInformationDataRepository
	{
		/// <summary>
		/// Set once by the constructor and may be null, which every member checks before use.
		/// </summary>
		protected internal ISafeStorageProvider SafeStorageProvider { get; private set; }

		public SecureSyncInformationDataRepository(ISafeStorageProvider safeStorageProvider)
		{
			SafeStorageProvider = safeStorageProvider;
		}

		bool ISyncInformationDataRepository.TryGetStorageKey(out string storageKey)
		{
			if (SafeStorageProvider != null &&
				SafeStorageProvider.TryGetValue(SecureDataType.StorageKey, out storageKey) &&
				!string.IsNullOrEmpty(storageKey))
			{
				return true;
			}

			storageKey = null;
			return false;
		}

		bool ISyncInformationDataRepository.TrySetStorageKey(string storageKey)
		{
			return SafeStorageProvider != null &&
				!string.IsNullOrEmpty(storageKey) &&
				SafeStorageProvider.TrySetValue(SecureDataType.StorageKey, storageKey);
		}

		bool ISyncInformationDataRepository.TryGetPreviousStorageKey(out string previousStorageKey)
		{
			if (SafeStorageProvider != null &&
				SafeStorageProvider.TryGetValue(SecureDataType.PreviousStorageKey, out previousStorageKey) &&
				!string.IsNullOrEmpty(previousStorageKey))
			{
				return true;
			}

			previousStorageKey = null;
			return false;
		}

		bool ISyncInformationDataRepository.TrySetPreviousStorageKey(string previousStorageKey)
		{
			return SafeStorageProvider != null &&
				!string.IsNullOrEmpty(previousStorageKey) &&
				SafeStorageProvider.TrySetValue(SecureDataType.PreviousStorageKey, previousStorageKey);
		}
	}
}
