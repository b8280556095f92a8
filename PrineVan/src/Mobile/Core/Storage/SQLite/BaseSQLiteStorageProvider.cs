/*
 * Opens the app's SQLite database through SQLCipher, and first tries to re-key an existing file to
 * the current storage key. Load probes the file with the previous key. When encryption is needed,
 * it passes the main and tmp paths to the subclass's PrepareDatabaseForEncryption. It then exports
 * the database at the tmp path into the main path under the current key and deletes the tmp file.
 * If the probe still fails or the export throws, Load flags the failure, asks the subclass to
 * restore the main file from tmp, and opens it with an empty key. Subclasses supply all file work:
 * path, preparation, deletion and restore.
 */
using System.Linq;
using SQLite;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	public abstract class BaseSQLiteStorageProvider : IApplicationStorageProvider
	{
		#region Abstract Methods

		protected abstract void PrepareDatabaseForEncryption(string targetDatabasePath, string targetPlainDbPath);

		protected abstract string GetDatabasePath(IApplicationContext context);

		protected abstract void DeleteDatabase(string databasePath);

		protected abstract void RestoreDatabase(string sourceDatabasePath, string targetPath);

		#endregion // Abstract Methods

		#region Class Methods

		public IApplicationStorage Load(IApplicationContext context)
		{
			var targetDatabasePath = this.GetDatabasePath(context);
			var targetPlainDbPath = targetDatabasePath + "tmp";
			var encryptionSucceeded = true;

			var syncInfo = context.SyncInformation;
			// Stays empty when there is no sync information, so the probe then opens the file with
			// an empty key.
			string previousStorageKey = string.Empty;
			if (syncInfo != null)
			{
				previousStorageKey = syncInfo.GetPreviousStorageKey();
				// Encryption is attempted only when the probe returns false, that is, when the
				// RecordEntity table is found under the previous key.
				if (!this.IsEncryptionUptoDate(targetDatabasePath, previousStorageKey))
				{
					encryptionSucceeded = this.EncryptStorage(context, targetDatabasePath, targetPlainDbPath);
					if (encryptionSucceeded)
					{
						// remove the plain.db
						this.DeleteDatabase(targetPlainDbPath);
					}
				}
			}

			// The same probe runs again after any encryption attempt. The current key is used only
			// when this probe returns true and encryption succeeded or was skipped.
			if (!this.IsEncryptionUptoDate(targetDatabasePath, previousStorageKey) || !encryptionSucceeded)
			{
				// return empty string as password, i.e. plain database
				this.OnDatabaseMigrationFailure(targetDatabasePath, context);
				return this.CreateEncrptedApplicationStorage(context, string.Empty);
			}

			// With no sync information the storage opens with an empty key, which marks it
			// unencrypted in settings.
			var currentStorageKey = context.SyncInformation == null ? string.Empty : context.SyncInformation.StorageKey;
			return this.CreateEncrptedApplicationStorage(context, currentStorageKey);
		}

		public IApplicationStorage Create(IApplicationContext context)
		{
			// Requires SyncInformation to be set. It opens directly with the current key, with no
			// probe or migration.
			var storageKey = context.SyncInformation.StorageKey;
			return this.CreateEncrptedApplicationStorage(context, storageKey);
		}

		internal virtual void DoEncryptStorage(string databasePath, string unencryptedPath, string passphrase, string oldPassphrase)
		{
			var flags = SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create;
			// Opening and closing a keyed connection with the Create flag makes the target file
			// exist and carry the new key before it is attached.
			using (var encryptedConnection = new SQLCipherConnection(databasePath, passphrase, flags, true))
			{
				encryptedConnection.Close();
			}

			using (var currentStorageDb = new SQLCipherConnection(unencryptedPath, oldPassphrase, flags, true))
			{
				// A null path or passphrase is bound as an empty string.
				currentStorageDb.Execute("ATTACH DATABASE ? AS encrypted KEY ?;", databasePath ?? string.Empty, passphrase ?? string.Empty);
				// sqlcipher_export copies the schema and data of the old-key database into the
				// attached one.
				currentStorageDb.Query<object>(string.Format("SELECT sqlcipher_export('encrypted')"));
				currentStorageDb.Execute("DETACH DATABASE encrypted");
				currentStorageDb.Close();
			}
		}

		internal virtual bool IsEncryptionUptoDate(string databasePath, string oldpassword)
		{
			// Without the Create flag, a missing file cannot be opened, and the catch below then
			// counts it as plain.
			var flags = SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite;
			var isPlain = false;
			try
			{
				using (var oldEncryptedConnection = new SQLCipherConnection(databasePath, oldpassword, flags, true))
				{
					var entityName = typeof (RecordEntity).Name;

					// Returns true when the RecordEntity table is absent under the given key, or
					// when SQLite reports CannotOpen or NonDBFile. Any other SQLiteException
					// leaves the result false, and non-SQLite exceptions propagate.
					isPlain = !oldEncryptedConnection.GetTableInfo(entityName).Any();
				}
			}
			catch (SQLiteException ex)
			{
				if (ex.Result == SQLite3.Result.CannotOpen || ex.Result == SQLite3.Result.NonDBFile)
				{
					// Need to encrypt the database in this case
					isPlain = true;
				}
			}

			return isPlain;
		}

		protected virtual IApplicationStorage CreateEncrptedApplicationStorage(IApplicationContext context, string passphrase)
		{
			if (context.Settings != null)
			{
				// The setting records whether a non-empty passphrase was used. An empty passphrase
				// opens an unkeyed database.
				context.Settings.SetBooleanValue("DatabaseIsEncrypted", !string.IsNullOrEmpty(passphrase));
			}

			return new SQLiteApplicationStorage(this.GetDatabasePath(context), passphrase, context.Settings);
		}

		protected virtual void OnDatabaseMigrationFailure(string databasePath, IApplicationContext context)
		{
			if (context.Settings != null)
			{
				context.Settings.SetBooleanValue("DatabaseEncryptionFailure", true);
			}

			// The restore source is the same tmp path that Load passes to
			// PrepareDatabaseForEncryption.
			this.RestoreDatabase(databasePath + "tmp", databasePath);
		}

		/// <summary>
		/// Creates an encrypted database from the given database at "databasePath" and stores it 
		/// under the same file name.  	
		/// </summary>
		/// <returns>true if encryption was completed</returns>
		/// <param name="context">application context</param>
		/// <param name="databasePath">Path to database.</param>
		/// <param name="tempdatabasePath">Temp path to database for processing.</param>
		private bool EncryptStorage(IApplicationContext context, string databasePath, string tempdatabasePath)
		{
			// NOTE: this method takes a databasePath that is unencrypted, creates a copy of it, encrypts it and then overwrites the original!!
			this.PrepareDatabaseForEncryption(databasePath, tempdatabasePath);

			// Any exception here, whether from reading the keys or from the export, is recorded
			// and becomes false, which sends Load down its failure path.
			try
			{
				var storageKey = context.SyncInformation == null ? null : context.SyncInformation.GetPreviousStorageKey();
				var passphrase = context.SyncInformation.StorageKey;
				this.DoEncryptStorage(databasePath, tempdatabasePath, passphrase, storageKey);
				return true;
			}
			catch (System.Exception ex)
			{
				ApplicationUsage.RecordError(ex, "Encrypt storage error", null);
				return false;
			}
		}

		#endregion
	}
}
