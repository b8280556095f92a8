using System;
using System.Reflection;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Migration;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Migration
{
    /// <summary>
    /// Provides methods for migrating and modifying entity's storage.
    /// </summary>
    public class SQLiteEntityStorageMigrator : IEntityStorageMigrator
    {
        #region Properties

        protected SQLiteConnection Connection { get; private set; }

        #endregion Properties

        #region Constructor

        public SQLiteEntityStorageMigrator(SQLiteConnection connection)
        {
            this.Connection = connection;
        }

        #endregion Constructor

        /// <summary>
        /// Renames an entity's storage.
        /// This method only supports modifications to the table name, although a result
        /// could potentially be a complete modification to an existing table.
        /// However, this method simply only changes the database's naming conventions
        /// for the proper mapping and consumption to new entity definitions.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        public void RenameEntityStorage<TEntity>()
            where TEntity : IEntity
        {
            Type type = typeof(TEntity);

            // The type name is the current table name and the TableAttribute name is the new one.
            TableAttribute attribute = type.GetTypeInfo().GetCustomAttribute<TableAttribute>();

            if (attribute == null)
                throw new InvalidOperationException(type.Name + " requires an TableAttribute to migrate");

            // The names are compared ignoring case; a rename that only changes case is rejected.
            if (type.Name.Equals(attribute.Name, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The new table name must be different then the current table name.");

            // When the table under the old name is missing, nothing happens, so the call can be
            // repeated after the rename has succeeded.
            if(DoesTableExist(type.Name))
            {
                // Neither name is quoted, so both must be plain SQL identifiers.
                string script = string.Format("ALTER TABLE {0} RENAME TO {1}", type.Name, attribute.Name);
                this.Connection.Execute(script);
            }
        }

        /// <summary>
        /// Drops an entity's storage.
        /// This applies to the attempted entity storage, only if the table exists,
        /// if it does not, then no action will be applied.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        public void DeleteEntityStorage<TEntity>()
            where TEntity : IEntity
        {
            // The table dropped is the one SQLite-net maps for TEntity, so it uses the
            // TableAttribute name when there is one.
            Connection.DropTable<TEntity>();
        }

        #region Private Helpers

        private bool DoesTableExist(string table)
        {
            return Connection.GetTableInfo(table).Any();
        }

        #endregion
    }
}
