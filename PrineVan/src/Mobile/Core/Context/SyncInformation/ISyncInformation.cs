/*
 * Sync information, identified by the StorageKey string it carries.
 */
namespace PrineVan.Mobile.Core.Context.SyncInformation
{
    using System;

    public interface ISyncInformation
    {
        String StorageKey { get; }
    }
}
