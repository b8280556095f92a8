using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    /// <summary>
    /// SQLiteApplicationStorageScriptRunner provides the ability to register upgrade SQL to be run on migrations
    /// This class also provides useful methods for updating tables
    /// </summary>
    public static class SQLiteApplicationStorageScriptRunner
    {
        /// <summary>
        /// Scripts must be registered in strict order 1, 2, 3 and so on; RegisterScript throws on a
        /// gap or on a number out of order.
        /// </summary>
        static SQLiteApplicationStorageScriptRunner()
        {
            registeredScripts = new List<ISQLiteApplicationStorageUpgradeScript>();
            //Start at script number 1, since script version number 0 indicates that the database is uninitialized
            RegisterScript(new Script001());
            RegisterScript(new Script002());
            RegisterScript(new Script003());
            RegisterScript(new Script004());            
            RegisterScript(new Script005());
            RegisterScript(new Script006());
            RegisterScript(new Script007());
            RegisterScript(new Script008());
            RegisterScript(new Script009());
            RegisterScript(new Script010());
        }
         
        /// <summary>
        /// Call this method to get the latest database version
        /// </summary>
        public static int GetLatestAvailableVersion()
        {
            // The count equals the highest version because numbers are contiguous from 1; with ten
            // scripts the latest version is 10.
            return registeredScripts.Count;
        }

        /// <summary>
        /// Call this method on the database's OnUpgrade method
        /// </summary>
        public static void RunScripts(SQLiteConnection connection, int currentVersion, out int upgradedVersion)
        {
            //Initialize the out version to the current version, since no scripts will be ran
            upgradedVersion = currentVersion;

            //Get next version
            var nextVersion = currentVersion + 1;

            //Get script to run in the current version
            var script = GetScript(nextVersion);

            // Scripts run in sequence from currentVersion + 1 to the last one. With currentVersion
            // 7 and ten scripts, 8, 9 and 10 run and upgradedVersion ends at 10.
            while (script != null)
            {
                try
                {
                    script.RunScript(connection);
                    ApplicationUsage.Debug("Successfully ran script number: " + nextVersion);
                } 
                catch (Exception e)
                {
                    ApplicationUsage.RecordError(e, "Error running script number: " + nextVersion);
                    // On a failure the loop stops and upgradedVersion stays at the last script
                    // that succeeded. If script 9 throws, the result is 8, so script 9 is tried
                    // again on the next upgrade.
                    break;
                }

                //Set the version out parameter
                upgradedVersion = nextVersion;

                //Get next version
                nextVersion = nextVersion + 1;
                //Get script to version
                script = GetScript(nextVersion);
            }
        }

        #region Data

        /// <summary>
        /// The registered scripts used
        /// </summary>
        static ICollection<ISQLiteApplicationStorageUpgradeScript> registeredScripts;

        #endregion

        #region Private methods

        static void RegisterScript(ISQLiteApplicationStorageUpgradeScript script)
        {
            if (script == null)
                throw new ArgumentNullException("script");

            //Expect a registered script to attempt to register the next sequential script
            int expectedScriptNumber = registeredScripts.Count + 1;
            // A mismatch here throws from the static constructor, which makes the runner unusable.
            if (script.ScriptVersionNumber != expectedScriptNumber)
                throw new InvalidOperationException(string.Format("A script with the version number {0} does not match the registration number {1}", script.ScriptVersionNumber, expectedScriptNumber));

            //Add the script the registered list
            registeredScripts.Add(script);

            ApplicationUsage.Debug("Registered script number " + expectedScriptNumber);
        }

        static ISQLiteApplicationStorageUpgradeScript GetScript(int scriptNumber)
        {
            ISQLiteApplicationStorageUpgradeScript script = null;
            // Versions past the last registered script give null, which ends the run loop; version
            // 0 or lower is never requested because the loop starts at currentVersion + 1.
            if (scriptNumber <= registeredScripts.Count)
                script = registeredScripts.ElementAt(scriptNumber - 1); //Index is zero based

            return script;
        }
        #endregion
    }
}
