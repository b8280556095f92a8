using System.Runtime.CompilerServices;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	public class SQLCipherConnection: SQLiteConnection
	{
		/// <summary>
		/// sqlite-net sets the plain SQLite provider when its connection class is first used; the
		/// cipher provider replaces it once, before the first keyed connection opens.
		/// </summary>
		static SQLCipherConnection()
		{
			RuntimeHelpers.RunClassConstructor(typeof(SQLiteConnection).TypeHandle);
			SQLitePCL.Batteries_V2.Init();
		}

		public SQLCipherConnection(string databasePath, string passphrase, bool storeDateTimeAsTicks = true): base(databasePath, storeDateTimeAsTicks)
		{
			this.ApplyKey(passphrase);
		}

		public SQLCipherConnection(string databasePath, string passphrase, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true): base(databasePath, openFlags, storeDateTimeAsTicks)
		{
			this.ApplyKey(passphrase);
		}

		private void ApplyKey(string passphrase)
		{
			// Single quotes are doubled so a passphrase can't end the SQL literal; null becomes an
			// empty key. sqlite-net maps no table to object, so the pragma's answer is read as a scalar.
			base.ExecuteScalar<string>(string.Format("PRAGMA key='{0}'", (passphrase ?? string.Empty).Replace("'", "''")));
		}

		private void ApplySQLCipherLicense()
		{
		}
	}
}
