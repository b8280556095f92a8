/*
 * Loads and persists sync information, or tries to request it remotely for a given context.
 */
namespace PrineVan.Mobile.Core.Context.SyncInformation
{
    using System;

    public interface ISyncInformationProvider
    {
        ISyncInformation Load();

        void Persist(ISyncInformation syncInformation);

        Boolean TryRequestRemoteSyncInformation(IApplicationContext context, out ISyncInformation syncInformation);
    }
}
