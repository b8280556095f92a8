/*
 * Upgrade script 5 works through the Repository instead of the given connection. It loads each
 * PushRecordCommand command that is pending or running, and for each one saves a
 * RecordCommandEntity with the snapshot's record id, the command id and a linked argument built
 * from the decoded parameters.
 */
using System;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script005 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get
            {
                return 5;
            }
        }

        public void RunScript(global::SQLite.SQLiteConnection connection)
        {
            int pendingStateInt = 0; //Pending is 0
            int runningStateInt = 1; //Running is 1
            // The array binds to the IEnumerable filter overload with no sort clauses and a count
            // of 0. If retrieval throws, OnError gets the error and the result is an empty
            // collection, so nothing is converted.
            var pendingRecordCommands = Repository.GetCollection<CommandEntity>(new[]
            {
                new EntityPredicateExpression<CommandEntity>(c => c.CommandType == "PushRecordCommand"),
                new EntityPredicateExpression<CommandEntity>(c => c.StateInt == pendingStateInt || c.StateInt == runningStateInt) //Pending or Running
            });

            foreach (var entity in pendingRecordCommands)
            {
                CommandQueue.Command.PushRecordCommand.Parameters parameters = CommandQueue.Command.PushRecordCommand.Parameters.Converter.GetParameters(entity.Parameters);
                RecordCommandEntity recordCommand = new RecordCommandEntity();
                recordCommand.RecordId = parameters.RecordSnapshot.RecordId;
                recordCommand.CommandId = entity.CommandId;
                recordCommand.Arguments = CommandQueue.Command.PushRecordCommand.Parameters.GetLinkedArgument(parameters);
                recordCommand.Save();
            }
        }

        #endregion
    }
}
