/*
 * Storage that can try to upgrade itself, reporting success as a bool.
 */
namespace PrineVan.Mobile.Core.Storage.Orm
{
    public interface IVersionableStorage
    {
        bool TryUpgradeStorage();
    }
}
