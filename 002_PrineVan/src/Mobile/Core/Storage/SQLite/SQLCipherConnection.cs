using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	public class SQLCipherConnection: SQLiteConnection
	{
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
			// empty key.
			base.Query<object>(string.Format("PRAGMA key='{0}'", (passphrase ?? string.Empty).Replace("'", "''")));
		}

		private void ApplySQLCipherLicense()
		{
		}
	}
}
