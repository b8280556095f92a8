/*
 * Loads the application context and persists it back.
 */
namespace PrineVan.Mobile.Core.Context
{
    public interface IApplicationContextProvider
    {
        IApplicationContext Load();

        void Persist(IApplicationContext context);
    }
}
