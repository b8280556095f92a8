/*
 * Upgrade script 9 adds an IsFailure column to RecordEventEntity when the table exists without it.
 * SQLite gives the declared type BIT numeric affinity, and rows already stored hold NULL rather
 * than false.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script009 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get { return 9; }
        }

        public void RunScript(SQLiteConnection connection)
        {
            string script = @"ALTER TABLE ""RecordEventEntity""
ADD COLUMN ""IsFailure"" BIT";

            if(MigrationScriptUtilities.TableExists(connection, "RecordEventEntity") 
                && !MigrationScriptUtilities.TableContainsColumn(connection, "RecordEventEntity", "IsFailure"))
            {
                connection.Execute(script);
            }
        }

        #endregion
    }
}
