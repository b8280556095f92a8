/*
 * Compares sync objects by storage key and reads the previous key only from objects that also
 * track history, giving null otherwise.
 */
using System;

namespace PrineVan.Mobile.Core.Context.SyncInformation
{
	public static class SyncInformationExtensions
	{
		public static bool Matches(this ISyncInformation a, ISyncInformation b)
		{
			if (a == null ||
				b == null)
			{
				// Two nulls match, while a null never matches a non-null object; keys compare
				// ordinally, so two null keys also match.
				return a == b;
			}

			if (string.Equals(a.StorageKey, b.StorageKey))
			{
				return true;
			}

			return false;
		}

		public static string GetPreviousStorageKey(this ISyncInformation syncInfo)
		{
			if (syncInfo is IHistoricalSyncInformationDataTracker)
			{
				return (syncInfo as IHistoricalSyncInformationDataTracker)
					.GetPreviousStorageKey();
			}

			return null;
		}
	}
}
