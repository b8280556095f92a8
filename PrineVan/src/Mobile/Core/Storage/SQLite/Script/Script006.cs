/*
 * Upgrade script 6 adds a RecordGuid column to RecordEntity only when that table exists and lacks
 * the column. varchar(36) fits a hyphenated GUID string of 32 hex digits and 4 hyphens, and rows
 * that already exist get NULL.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script006 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get { return 6; }
        }

        public void RunScript(SQLiteConnection connection)
        {
            string script = @"ALTER TABLE ""RecordEntity""
ADD COLUMN ""RecordGuid"" varchar(36)";

            if (MigrationScriptUtilities.TableExists(connection, "RecordEntity")
                && !MigrationScriptUtilities.TableContainsColumn(connection, "RecordEntity", "RecordGuid"))
            {
                connection.Execute(script);
            }
        }

        #endregion
    }
}
