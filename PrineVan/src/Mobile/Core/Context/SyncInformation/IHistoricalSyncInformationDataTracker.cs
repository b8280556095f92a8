/*
 * Track records sync information; GetPreviousStorageKey returns the earlier storage key.
 */
namespace PrineVan.Mobile.Core.Context.SyncInformation
{
    using System;

    public interface IHistoricalSyncInformationDataTracker
    {
        void Track(ISyncInformation syncInformation);

        String GetPreviousStorageKey();        
    }
}
