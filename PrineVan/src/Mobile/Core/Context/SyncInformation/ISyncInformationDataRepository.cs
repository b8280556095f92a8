/*
 * Try-pattern access to the current and the previous storage key; every getter and setter reports
 * success as a bool.
 */
namespace PrineVan.Mobile.Core.Context.SyncInformation
{
    using System;

    public interface ISyncInformationDataRepository
    {
        bool TryGetStorageKey(out String storageKey);

        bool TrySetStorageKey(String storageKey);

        bool TryGetPreviousStorageKey(out String previousStorageKey);

        bool TrySetPreviousStorageKey(String previousStorageKey);
    }
}
