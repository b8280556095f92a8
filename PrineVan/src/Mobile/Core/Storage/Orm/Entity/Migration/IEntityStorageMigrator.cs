/*
 * Renames or deletes the storage of an entity type, and lets an entity produce itself as another
 * entity type.
 */
namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration
{
    public interface IEntityStorageMigrator
    {
        void RenameEntityStorage<TEntity>() where TEntity : IEntity;

        void DeleteEntityStorage<TEntity>() where TEntity : IEntity;
    }

    /// <summary>
    /// The out keyword makes this covariant: an IMigratableEntity&lt;Derived&gt; can be used where
    /// an IMigratableEntity&lt;Base&gt; is expected.
    /// </summary>
    public interface IMigratableEntity<out TEntity> where TEntity : IEntity
    {
        TEntity MigrateData();
    }
}
