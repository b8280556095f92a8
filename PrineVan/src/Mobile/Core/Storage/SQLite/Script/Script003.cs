/*
 * Upgrade script for version 3: it adds a FilePathType TEXT column to attachmententity when that
 * table exists and lacks the column, so running it again changes nothing.
 */
using System.Linq;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
	public class Script003 : ISQLiteApplicationStorageUpgradeScript
	{
		public int ScriptVersionNumber { get { return 3; } }

		public void RunScript(SQLiteConnection connection)
		{
			if (TableExists(connection, "attachmententity") 
				&& !TableContainsColumn(connection, "attachmententity", "FilePathType"))
			{
				connection.Execute("ALTER TABLE attachmententity ADD COLUMN FilePathType TEXT;");
			}
		}

		private bool TableExists(SQLiteConnection connection, string table)
		{
			// Table info for a missing table is empty, so any row at all means the table exists.
			return connection.GetTableInfo(table).Any();
		}

		private bool TableContainsColumn(SQLiteConnection connection, string table, string column)
		{
			return connection.GetTableInfo(table).Any(c => c.Name == column);
		}
	}
}
