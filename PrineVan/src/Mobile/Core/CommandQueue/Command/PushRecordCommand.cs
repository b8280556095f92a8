/*
 * Queues a push of one record snapshot, with an optional workflow state change, and persists it
 * itself rather than through a base command. Persist writes a pending CommandEntity and, if that
 * save succeeds, a RecordCommandEntity that links the record to the new command. Both writes
 * happen inside one repository transaction. The parameter string is the snapshot ID plus the
 * current and target state names, and the nested converter reads it back, loading the snapshot
 * from the repository. Duplicate detection is switched off: no duplicates are found and none are
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
	/// <summary>
	/// Pushes an EntityRecord.
	/// </summary>
	public class PushRecordCommand : ICommand, IDuplicateHandler<IRegisteredCommand>
	{
		/// <summary>
		/// Pushing a record.
		/// We do not allow multiples since there is a good chance that
		/// a later record will overwrite the earlier record.  
		/// </summary>
		public bool AllowDuplicates
		{
			get
			{
				return false;
			}
		}

		#region ICommand
		public const string COMMAND_KEY = CommandTypes.PushRecordCommand;

		public string CommandType => "PushRecordCommand";
	    private Parameters commandParameters;
		/// <summary>
		/// Built fresh from commandParameters on each read, and used as the stored Parameters of
		/// the CommandEntity in Persist.
		/// </summary>
		string ICommand.Parameters => GenerateParameters();

	    /// <summary>
	    /// Pushes the snapshot without a transition: the record stays in its current state.
	    /// </summary>
	    public PushRecordCommand(RecordSnapshotEntity snapshot, string currentWorkflowEntityStateName)
	        : this(snapshot, currentWorkflowEntityStateName, null)
	    {
	    }

	    public PushRecordCommand(RecordSnapshotEntity snapshot, string currentWorkflowEntityStateName,
	        string targetWorkflowEntityStateName)
	    {
	        commandParameters = new Parameters()
	        {
	            RecordSnapshot = snapshot,
                CurrentWorkflowEntityStateName = currentWorkflowEntityStateName,
                TargetWorkflowEntityStateName = targetWorkflowEntityStateName
	        };
	    }

	    protected string GenerateParameters()
		{
            return Parameters.Converter.GetParametersString(commandParameters);
		}
		#endregion

		#region IDuplicateHandler

        public class Parameters
        {
            private static ICommandParameterConverter<Parameters> instance;

            public RecordSnapshotEntity RecordSnapshot { get; set; }
            public string TargetWorkflowEntityStateName { get; set; }
            public string CurrentWorkflowEntityStateName { get; set; }
            public static ICommandParameterConverter<Parameters> Converter
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new PullRecordCommandParametersConverter();
                    }
                    return instance;
                }
            }
            
            /// <summary>
            /// Gives "current,target", which is stored as the link arguments. A null target leaves
            /// an empty second field, such as "Open,".
            /// </summary>
            public static string GetLinkedArgument(Parameters parameters)
            {
                return $"{parameters.CurrentWorkflowEntityStateName},{parameters.TargetWorkflowEntityStateName}";
            }


            private class PullRecordCommandParametersConverter : ICommandParameterConverter<Parameters>
            {
                string ICommandParameterConverter<Parameters>.GetParametersString(Parameters parameters)
                {
                    // For snapshot 7 moving from "Open" to "Closed", this gives "7,Open,Closed";
                    // with no target, it gives "7,Open,". The snapshot must be non-null.
                    return string.Join(",", parameters.RecordSnapshot.RecordSnapshotId, parameters.CurrentWorkflowEntityStateName, parameters.TargetWorkflowEntityStateName);
                }
                /// <summary>
                /// Null text, or any count of parts other than three, gives null. State names are
                /// taken as written, so "7,Open," yields an empty target, not a null one.
                /// </summary>
                Parameters ICommandParameterConverter<Parameters>.GetParameters(string parametersString)
                {
                    Parameters outputParamter = null;
                    var parameters = parametersString?.Split(',');
                    if (parameters != null && parameters.Length == 3)
                    {
                        outputParamter = new Parameters();
                        
                        var intValue = 0;
                        // A non-numeric first part leaves RecordSnapshot null but still returns a
                        // Parameters object.
                        if (int.TryParse(parameters[0], out intValue))
                        {
                            outputParamter.RecordSnapshot = Repository.GetSingle<RecordSnapshotEntity,int>(intValue);
                        }

                        

                        outputParamter.CurrentWorkflowEntityStateName = parameters[1];
                        outputParamter.TargetWorkflowEntityStateName = parameters[2];
                    }
                    return outputParamter;
                }
            }

        }


        /// <summary>
        /// Always reports no duplicates, and returns an empty sequence rather than null.
        /// </summary>
        public bool TryFindAllDuplicates(out IEnumerable<IRegisteredCommand> duplicates)
        {
            duplicates = Enumerable.Empty<IRegisteredCommand>();
            return false;
        }

        public bool CanReuseDuplicate(IRegisteredCommand duplicate)
        {
            return false;
        }
        
        public IRegisteredCommand Persist(Priority priority)
	    {
            bool success = false;
            IRegisteredCommand command = null;
            // Both saves share this transaction, so the command row and its record link are
            // committed together, or rolled back together when anything throws.
            Repository.BeginTransaction();

            try
            {
                CommandEntity entity = new CommandEntity
                {
                    CommandType = CommandType,
                    Parameters = ((ICommand) this).Parameters,
                    StateInt = (int) CommandState.Pending,
                    PriorityInt = (int)priority,
                };

                success = entity.Save();
                command = entity;

                //if our registered command adapter thing succeeded,
                //let's attempt to do our real thing now
                if (success)
                {
                    // Links the snapshot's record to the new command's CommandId, with the state
                    // names from GetLinkedArgument as arguments.
                    var registered = new RecordCommandEntity
                    {
                        RecordId = commandParameters.RecordSnapshot.RecordId,
                        CommandId = command.CommandId,
                        Arguments = Parameters.GetLinkedArgument(commandParameters)
                    };
                    registered.Save();
                }

                Repository.CommitTransaction();

            }
            catch
            {
                // Any exception discards both rows and makes the method return null.
                success = false;
                command = null;
                Repository.RollbackTransaction();
            }
            // The entity is returned even when the save failed, so callers
            // cannot take a non-null result as proof that it was persisted.
            return command;
	    }
		#endregion
	}
}
