/*
 * Gives the application storage for a context, either by loading it or by creating it.
 */
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Core.Storage
{
    public interface IApplicationStorageProvider
    {
        IApplicationStorage Load(IApplicationContext context);

        IApplicationStorage Create(IApplicationContext context);
    }
}
