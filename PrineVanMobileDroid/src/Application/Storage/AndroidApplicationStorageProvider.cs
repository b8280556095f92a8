using System;
using System.IO;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Storage.SQLite;
using PrineVan.Mobile.Core.Usage;
using Java.IO;
using Java.Nio.Channels;
using PrineVan.Mobile.Core;
using Android.OS;
using Android.Content;
using PrineVan.Mobile.Hub.Context;

namespace PrineVan.Mobile.Droid.Application.Storage
{
	/// <summary>
	/// Android file storage for the per-user SQLite database: copies, deletes and backs up database
	/// files, and works out where each user's database lives.
	/// </summary>
	public class AndroidApplicationStorageProvider : BaseSQLiteStorageProvider
	{
		public AndroidApplicationStorageProvider ()
			: base ()
		{
		}

		#region BaseSQLiteStorageProvider Overrides

		/// <summary>
		/// The database is copied to the plain path before the original is deleted, so its contents
		/// are never gone from disk. If the copy fails, the error is recorded and the original is
		/// kept.
		/// </summary>
		protected override void PrepareDatabaseForEncryption (string targetDatabasePath, string targetPlainDbPath)
		{
			Java.IO.File currentDbFile = new Java.IO.File (targetDatabasePath);
			Java.IO.File targetPlainDbFile = new Java.IO.File (targetPlainDbPath);

			// First, copy database to a plain text file
			CopyDatabaseToFile (currentDbFile, targetPlainDbFile);

			// Then delete original database file
			if (targetPlainDbFile.Exists () && targetPlainDbFile.Length () == currentDbFile.Length ()) {
				DeleteDatabaseInternal (currentDbFile);
			}
		}

		/// <summary>
		/// Same copy-then-delete order as above. The backup at the source path is removed once its
		/// contents are in the target file.
		/// </summary>
		protected override void RestoreDatabase (string sourceDatabasePath, string targetPath)
		{
			Java.IO.File databaseFile = new Java.IO.File (sourceDatabasePath);
			Java.IO.File targetFile = new Java.IO.File (targetPath);

			// First, copy database to the target file
			CopyDatabaseToFile (databaseFile, targetFile);

			// Then delete backup file
			if (targetFile.Exists () && targetFile.Length () == databaseFile.Length ()) {
				DeleteDatabaseInternal (databaseFile);
			}
		}

		protected override string GetDatabasePath (IApplicationContext context)
		{
			return GetDatabasePathFromContext (context);
		}

		protected override void DeleteDatabase (string databasePath)
		{
			DeleteDatabaseInternal (new Java.IO.File (databasePath));
		}

		#endregion BaseSQLiteStorageProvider Overrides

		/// <summary>
		/// A file that is null or does not exist is skipped. A failed delete is recorded and not
		/// rethrown, so callers carry on.
		/// </summary>
		private void DeleteDatabaseInternal (Java.IO.File databaseFile)
		{
			if (databaseFile != null && databaseFile.Exists ()) {
				try {
					databaseFile.Delete ();
				} catch (Exception ex) {
					ApplicationUsage.RecordError (ex, "Failed to delete database.");
				}
			}
		}

		/// <summary>
		/// Builds a path of the form EHS_{PartnerId}_{Username}.db, in lower case, under the
		/// personal folder. For example, partner 12 and user Bob give "ehs_12_bob.db".
		/// </summary>
		private static string GetDatabasePathFromContext (IApplicationContext context)
		{
			var identityContext = context as IIdentityContext;
			if (identityContext == null) {
				throw new InvalidOperationException ("Only identity-based authentication contexts are supported");
			}

			string dbName = "EHS_{0}_{1}.db";
			string dbNameFormatted = string.Format (dbName, identityContext.PartnerId, identityContext.Username);
			string dbPath = Path.Combine (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), dbNameFormatted.ToLowerInvariant ());


			// For certain network configurations - username may include a "domain\" prefix, therefore it is crucial to make sure computed path
			// doesn't contain backslash ("\") symbol which will break once we attempt to save a file there
			try {
				// Creating the file is a probe: if the name cannot be created, the catch block
				// builds a different name. The stream from File.Create is not closed here.
				if (!System.IO.File.Exists (dbPath)) {
					System.IO.File.Create (dbPath);
				}
			} catch {
				// The fallback prefers the numeric user identifier over the username. When there
				// is no identifier, the characters in AndroidApplication.UnsafeCharacters are
				// stripped instead.
				if (identityContext.UserIdentifier.HasValue) {
					dbNameFormatted = string.Format (dbName, identityContext.PartnerId, identityContext.UserIdentifier.Value.ToString());
				} else {
					dbNameFormatted = dbNameFormatted.Strip (AndroidApplication.UnsafeCharacters);
				}

				dbPath = Path.Combine (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), dbNameFormatted.ToLowerInvariant ());
			}

			return dbPath;
		}

		/// <summary>
		/// Copies the current user's database into the app's external Downloads folder, with the
		/// current UTC ticks in the name so that backups do not overwrite each other. If the folder
		/// is not writable, no backup is made.
		/// </summary>
		public static void CreateDatabaseBackup (Android.Content.Context context, IApplicationContext appContext)
		{
			Java.IO.File targetDir = context.GetExternalFilesDir (Android.OS.Environment.DirectoryDownloads);

			if (targetDir.CanWrite ()) {
				string currentDbPath = GetDatabasePathFromContext (appContext);
				string backupName = string.Format ("backupname{0}.db", DateTime.UtcNow.Ticks);

				Java.IO.File currentDbFile = new Java.IO.File (currentDbPath);
				Java.IO.File newDbFile = new Java.IO.File (targetDir, backupName);

				CopyDatabaseToFile (currentDbFile, newDbFile);
			}
		}

		/// <summary>
		/// Copies a file through NIO channels. It does nothing when the source is missing. Errors
		/// are recorded and not rethrown, so callers cannot tell whether the copy succeeded.
		/// </summary>
		private static void CopyDatabaseToFile (Java.IO.File currentDbFile, Java.IO.File targetFile)
		{
			if (currentDbFile != null && targetFile != null && currentDbFile.Exists ()) {
				FileChannel src = null;
				FileChannel dst = null;

				try {
					src = new Java.IO.FileInputStream (currentDbFile).Channel;
					dst = new Java.IO.FileOutputStream (targetFile).Channel;

					// TransferFrom is called once for the whole size of the source.
					dst.TransferFrom (src, 0, src.Size ());
				} catch (Exception e) {
					ApplicationUsage.RecordError (e, "Failed to backup db");
				} finally {
					if (src != null) {
						src.Close ();
					}

					if (dst != null) {
						dst.Close ();
					}
				}
			}
		}
	}
}
