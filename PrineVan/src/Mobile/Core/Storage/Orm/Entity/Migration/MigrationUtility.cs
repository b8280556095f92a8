using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Migration;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Migration {
    /// <summary>
    /// Class providing utility functions for migrating entities.
    /// </summary>
    public static class MigrationUtility {

        /// <summary>
        /// Migrate the entities of the existing type into a new entity type.
        /// TOldEntity and TNewEntity should not point to the same database table.
        /// </summary>
        /// <typeparam name="TOldEntity">The current version of the entity.</typeparam>
        /// <typeparam name="TNewEntity">The new entity to migrate the old entity to.</typeparam>
        /// <param name="migrator">The <see cref="IEntityStorageMigrator"/> that defines about the migration.</param>
        public static void MigrateEntityStorage<TOldEntity, TNewEntity>( IEntityStorageMigrator migrator )
                where TOldEntity : class, IEntity, IMigratableEntity<TNewEntity>, new()
                where TNewEntity : class, IEntity, new() {

            // The old table is renamed before reading, so the old and new types must not map to
            // the same table.
            migrator.RenameEntityStorage<TOldEntity>();
            var entities = Repository.GetCollection<TOldEntity>();
            int migrationCount = 0;
            foreach ( var entity in entities ) {
                // Each MigrateData call saves its own new row; a failure part way leaves some rows
                // migrated and the old storage not yet deleted.
                entity.MigrateData();
                migrationCount++;
            }
            if ( migrationCount > 0 ) {
                ApplicationUsage.Debug( string.Format( "Migrated {0} entities", migrationCount ), typeof( TOldEntity ).Name );
            } else {
                ApplicationUsage.Debug( "No entities to migrate", typeof( TOldEntity ).Name );
            }
            // Old storage is deleted only after every entity has migrated without throwing.
            migrator.DeleteEntityStorage<TOldEntity>();
        }

    }
}
