/*
 * Upgrade script 10 adds a HasFailed BIT column to RecordSnapshotEntity, leaving NULL in rows that
 * already exist.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script010 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get { return 10; }
        }

        public void RunScript(SQLiteConnection connection)
        {
            string script = @"ALTER TABLE ""RecordSnapshotEntity""
ADD COLUMN ""HasFailed"" BIT";

            // Without this check, a second run would fail on the duplicate column, and the runner
            // would stop with the version still at 9.
            if (MigrationScriptUtilities.TableExists(connection, "RecordSnapshotEntity")
                && !MigrationScriptUtilities.TableContainsColumn(connection, "RecordSnapshotEntity", "HasFailed"))
            {
                connection.Execute(script);
            }
        }

        #endregion
    }
}
