/*
 * Wraps one SQLCipher-keyed connection as the app's storage. Entity storages and transactions are
 * delegated to an SQLiteEntityStorageContext built on the same connection and lock object. The
 * schema version is kept in settings under SQLiteDatabaseVersion. TryUpgradeStorage compares that
 * version with the script runner's latest version, runs the scripts, and saves the final version
 * only when the run does not throw.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.SQLite.Script;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	public sealed class SQLiteApplicationStorage : IApplicationStorage, IEntityStorageContext, IVersionableStorage
	{
		private const string SQLiteDatabaseVersionSettingKey = "SQLiteDatabaseVersion";
		private SQLiteConnection connection;
		private SQLiteEntityStorageContext context;
		/// <summary>
		/// Shared with the context and with every entity storage it creates, so Dispose and entity
		/// operations serialize on one lock.
		/// </summary>
		private readonly object syncObject;
		private ISettingProvider settings;

		public int CurrentVersion
		{
			get { return this.GetCurrentVersion(); }
			private set { this.SetCurrentVersion(value); }
		}

		public SQLiteApplicationStorage(string databasePath, string passphrase, ISettingProvider settings)
		{
			this.settings = settings;
			this.syncObject = new object();

			var flags = SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create;
			this.connection = new SQLCipherConnection(databasePath, passphrase, flags);
			this.context = new SQLiteEntityStorageContext(this.connection, this.syncObject);
		}

		#region IStorageContext implementation

		public IEntityStorage<TEntity> GetEntityStorage<TEntity>() where TEntity : class, IEntity, new()
		{
			return this.context.GetEntityStorage<TEntity>();
		}

		#endregion

		public void Dispose()
		{
			lock (this.syncObject)
			{
				if (this.connection != null)
				{
					// The context is dropped before the connection is disposed, so later calls to
					// GetEntityStorage or the transaction methods throw instead of reaching the
					// disposed connection.
					this.context = null;
					this.connection.Dispose();
					this.connection = null;
				}
			}
		}

		public void BeginTransaction()
		{
			this.context.BeginTransaction();
		}

		public void CommitTransaction()
		{
			this.context.CommitTransaction();
		}

		public void RollbackTransaction()
		{
			this.context.RollbackTransaction();
		}

		#region IVersionable Implementation

		private bool HasUpgradeAvailable()
		{
			return this.CurrentVersion < SQLiteApplicationStorageScriptRunner.GetLatestAvailableVersion();
		}

		bool IVersionableStorage.TryUpgradeStorage()
		{
			return this.TryUpgradeStorage();
		}

		private bool TryUpgradeStorage()
		{
			if (!this.HasUpgradeAvailable())
			{
				return true;
			}

			var finalVersionNumber = default(int);
			var scriptsRun = true;
			finalVersionNumber = this.CurrentVersion;

			try
			{
				// The runner reports through finalVersionNumber the version it reached. That value
				// replaces the stored one only if no exception escapes.
				SQLiteApplicationStorageScriptRunner.RunScripts(this.connection, this.CurrentVersion, out finalVersionNumber);
			}
			catch (Exception ex)
			{
				ApplicationUsage.RecordError(ex, "Error running upgrade scripts");
				scriptsRun = false;
			}

			// On failure the stored version stays as it was. Example: stored 2 and latest 4 with a
			// throwing run leaves 2, so the next upgrade starts again from version 2.
			if (scriptsRun)
			{
				this.CurrentVersion = finalVersionNumber;
			}

			return scriptsRun;
		}

		#endregion

		#region ISQLiteVersionable Implementation

		private int GetCurrentVersion()
		{
			// Defaults to 0 when the setting is absent, so a fresh install reports an upgrade
			// whenever the latest available version is above 0.
			return this.settings.GetIntegerValue(SQLiteDatabaseVersionSettingKey, 0);
		}

		private void SetCurrentVersion(int value)
		{
			// Settings are written and the change logged only when the value actually differs.
			if (this.CurrentVersion != value)
			{
				this.settings.SetIntegerValue(SQLiteDatabaseVersionSettingKey, value);
				ApplicationUsage.Debug("SQLite Database upgraded to version number: " + value);
			}
		}

		#endregion
	}
}
