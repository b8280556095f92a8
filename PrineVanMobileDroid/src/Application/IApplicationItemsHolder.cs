/*
 * Keyed store: each item is registered under a string key and retrieved by that key and its type.
 */
namespace PrineVan.Mobile.Droid.Application
{
    public interface IApplicationItemsHolder
    {
        void RegisterItem<T>(string key, T item);

        T RetrieveItem<T>(string key);
    }
}
