/*
 * Upgrade script 7 adds a RawSyncInformation VARCHAR column to RecordEntity. It skips this when
 * the table is absent or already has the column, so a second run issues no ALTER that would fail,
 * and rows that already exist read NULL.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script007 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get { return 7; }
        }

        public void RunScript(SQLiteConnection connection)
        {
            string script = @"ALTER TABLE ""RecordEntity""
ADD COLUMN ""RawSyncInformation"" VARCHAR";

            if (MigrationScriptUtilities.TableExists(connection, "RecordEntity")
                && !MigrationScriptUtilities.TableContainsColumn(connection, "RecordEntity", "RawSyncInformation"))
            {
                connection.Execute(script);
            }
        }

        #endregion
    }
}
