/*
 * Schema-probe helpers for migration scripts: they read SQLite table info and return false,
 * without querying, for a null connection or an empty table or column name.
 */
using System.Linq;
using SQLite;
namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
	internal class MigrationScriptUtilities
	{
		internal static bool TableExists(SQLiteConnection connection, string table)
		{
			return connection != null && !string.IsNullOrEmpty(table) && connection.GetTableInfo(table).Any();
		}

		internal static bool TableContainsColumn(SQLiteConnection connection, string table, string column)
		{
			return connection != null && !string.IsNullOrEmpty(table) && !string.IsNullOrEmpty(column) && connection.GetTableInfo(table).Any(c => c.Name == column);
		}
	}
}
