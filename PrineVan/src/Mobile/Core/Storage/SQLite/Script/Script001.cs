/*
 * Upgrade script 1 adds a Title text column to recordevententity and a WorkflowStatus text column
 * to recordentity, each only when the table exists and lacks that column, so a fresh or
 * already-upgraded database gets no ALTER.
 */
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script001 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get
            {
                return 1;
            }
        }

        public void RunScript(SQLiteConnection connection)
        {
            if(TableExists(connection, "recordevententity") && !TableContainsColumn(connection, "recordevententity", "Title"))
            {
                connection.Execute("ALTER TABLE recordevententity ADD COLUMN Title TEXT;");
            }


            if (TableExists(connection, "recordentity") && !TableContainsColumn(connection, "recordentity", "WorkflowStatus"))
            {
                // Rows that already exist get 'draft' as their WorkflowStatus through the column
                // default.
                connection.Execute("ALTER TABLE recordentity ADD COLUMN WorkflowStatus TEXT DEFAULT 'draft';");
            }
        }

        #endregion

        #region Table and column existance helpers

        private bool TableExists(SQLiteConnection connection, string table)
        {
            return connection.GetTableInfo(table).Any();
        }

        private bool TableContainsColumn(SQLiteConnection connection, string table, string column)
        {
            // The column name must match with exact case, and a table that does not exist gives no
            // rows, so the result is false.
            return connection.GetTableInfo(table).Any(c => c.Name == column);
        }

        #endregion
    }
}
