/*
 * Upgrade script for version 4: it adds Email, UserName and Archived columns to the person table
 * when the table exists and has no Email column.
 */
using System.Linq;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
	public class Script004 : ISQLiteApplicationStorageUpgradeScript
	{
		public int ScriptVersionNumber { get { return 4; } }

		public void RunScript(SQLiteConnection connection)
		{
			//if person table exists and no email column - add email column, username column, archived column.
			if (TableExists(connection, "person") && !TableContainsColumn(connection, "person", "Email")) 
			{
				// Only Email is checked, so all three columns are added together. Existing rows
				// get empty strings and 0. The three statements run one by one, so if a later one
				// fails after Email is added, later runs skip this block.
				connection.Execute("ALTER TABLE person ADD COLUMN Email VARCHAR(255) DEFAULT '';");
				connection.Execute("ALTER TABLE person ADD COLUMN UserName VARCHAR(255) DEFAULT '';");
				connection.Execute("ALTER TABLE person ADD COLUMN Archived INTEGER DEFAULT 0;");
			}
		}

		private bool TableExists(SQLiteConnection connection, string table)
		{
			return connection.GetTableInfo(table).Any();
		}

		private bool TableContainsColumn(SQLiteConnection connection, string table, string column)
		{
			return connection.GetTableInfo(table).Any(c => c.Name == column);
		}
	}
}
