/*
 * One storage upgrade step with its version number, run against a SQLiteConnection.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public interface ISQLiteApplicationStorageUpgradeScript
    {
        int ScriptVersionNumber { get; }
        void RunScript(SQLiteConnection connection);
    }
}
