/*
 * The base entity contract: whether the entity is new, and Save and Delete, which each report
 * success as a bool.
 */
namespace PrineVan.Mobile.Core.Storage.Orm
{
    public interface IEntity
    {
        bool IsNew();

        bool Save();

        bool Delete();
    }
}
