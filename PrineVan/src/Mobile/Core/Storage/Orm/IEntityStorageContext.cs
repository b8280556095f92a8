/*
 * Hands out typed entity storage and groups work in transactions, which are begun before a commit
 * or a rollback.
 */
namespace PrineVan.Mobile.Core.Storage.Orm
{
    public interface IEntityStorageContext
    {
        IEntityStorage<TEntity> GetEntityStorage<TEntity>() where TEntity : class, IEntity, new();

        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();
    }
}
