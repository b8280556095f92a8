/*
 * Upgrade script for schema version 2. Inside a Repository transaction, it migrates four entity
 * tables from their Version1 shapes to the current entity types through a migrator built on the
 * given connection.
 */
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Migration;
using PrineVan.Mobile.Core.Storage.SQLite.Migration;
using Version1 = PrineVan.Mobile.Core.Storage.Orm.Entity.Migration.Version1;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
	public class Script002 : ISQLiteApplicationStorageUpgradeScript
	{
		public int ScriptVersionNumber { get { return 2; } }

		public void RunScript(SQLiteConnection connection)
		{
			// The transaction is opened through Repository, not through the passed connection. If
			// any migration throws, the commit is skipped and the exception reaches the script
			// runner.
			Repository.BeginTransaction();

			var migrator = new SQLiteEntityStorageMigrator(connection);

			// RecordEventEntity
			MigrationUtility.MigrateEntityStorage<Version1.RecordEventEntity, RecordEventEntity>(migrator);

			// AttachmentEntity (RecordFileEntity)
			MigrationUtility.MigrateEntityStorage<Version1.RecordFileEntity, AttachmentEntity>(migrator);

			// RelationshipEntity
			MigrationUtility.MigrateEntityStorage<Version1.RelationshipEntity, RelationshipEntity>(migrator);

			// RecordEntity
			MigrationUtility.MigrateEntityStorage<Version1.RecordEntity, RecordEntity>(migrator);

			Repository.CommitTransaction();
		}
	}
}
