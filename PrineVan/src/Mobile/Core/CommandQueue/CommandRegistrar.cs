using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Service;
using PrineVan.Mobile.Core.Service.Provider;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue
{
    /// <summary>
    /// A utility class for registering application commands and querying for state
    /// </summary>
    public static class CommandRegistrar
    {
        /// <summary>
        /// A duplicate set with more failed entries than this keeps its failures, so a
        /// non-duplicate command may reuse a failed one instead of registering anew.
        /// </summary>
        private static int MaxFailuresAllowed = 3;      // attempt a max of 3 times before considering a duplicate failed

        /// <summary>
        /// Registers a given command
        /// </summary>
        /// <param name="command">The command to register</param>
        /// <returns>Whether or not the command was registered</returns>
        public static RegisterCommandResult RegisterCommand(ICommand command)
        {
            int commandId;
            return CommandRegistrar.RegisterCommand(command, Priority.Normal, false, false, out commandId);
        }

        /// <summary>
        /// Registers a given command
        /// </summary>
        /// <param name="command">The command to register</param>
        /// <returns>Whether or not the command was registered</returns>
        public static RegisterCommandResult RegisterCommand(ICommand command, Priority priority)
        {
            int commandId;
            return CommandRegistrar.RegisterCommand(command, priority, false, false, out commandId);
        }

        /// <summary>
        /// Registers a given command
        /// </summary>
        /// <param name="command">The command to register</param>
        /// <param name="commandId">The register command ID that can be used to look up or dismiss the command</param>
        /// <returns>Whether or not the command was registered</returns>
        public static RegisterCommandResult RegisterCommand(ICommand command, out int commandId)
        {
            return CommandRegistrar.RegisterCommand(command, Priority.Normal, false, false, out commandId);
        }

        public static RegisterCommandResult RegisterCommand(ICommand command, Priority priority, out int commandId)
        {
            return CommandRegistrar.RegisterCommand(command, priority, false, false, out commandId);
        }

        public static RegisterCommandResult RegisterCommand(ICommand command, Priority priority, bool reregisterIfDuplicateFailed, out int commandId)
        {
            return CommandRegistrar.RegisterCommand(command, priority, reregisterIfDuplicateFailed, false, out commandId);
        }

        /// <summary>
        /// Registers a given command
        /// </summary>
        /// <param name="command">The command to register</param>
        /// <param name="priority">The priority to set for the given command</param>
        /// <param name="reregisterIfDuplicateFailed">Whether or not to re-register the new duplicate if the old duplicate failed</param>
        /// <param name="commandId">The register command ID that can be used to look up or dismiss the command</param>
        /// <returns>Whether or not the command was registered</returns>
        public static RegisterCommandResult RegisterCommand(ICommand command, Priority priority, bool reregisterIfDuplicateFailed, bool clearDuplicateDelay, out int commandId)
        {
            // If there's nothing to register, then don't
            if (command == null)
            {
                // Callers get -1 whenever nothing was registered or reused.
                commandId = -1;

                return RegisterCommandResult.NotRegistered;
            }

            // Look for existing duplicates of this command
            IDuplicateHandler<IRegisteredCommand> duplicateHandler = command;
            IEnumerable<IRegisteredCommand> existingCommands;
            // For commands that allow duplicates this set holds only pending entries, so the
            // failure pruning below has nothing to remove for them.
            if (duplicateHandler.TryFindAllDuplicates(out existingCommands) == true)
            {
                // We need to possibly re-register the command when the failures are wichin reason
                if (reregisterIfDuplicateFailed == true)
                {
                    // Counts failures across all duplicates, e.g. 3 failed entries is still within
                    // the limit and all three are dropped, while 4 keeps them.
                    int numFailures = existingCommands.Count(c => c.State == CommandState.Failed);
                    if (numFailures <= CommandRegistrar.MaxFailuresAllowed)
                    { 
                        // Go ahead and remove the fails since we're attempting a new registration
                        existingCommands = existingCommands.Where(c => c.State != CommandState.Failed);
                    }
                }

                // If we can reuse a duplicate, see if it exists and exit if we have an answer
                IRegisteredCommand commandWithReusableId = null;
                // A pending duplicate is reused, otherwise a new entry is persisted even though
                // duplicates exist.
                if (command.AllowDuplicates == true)
                {
                    // If duplicates are allowed, then we can only reuse a 'pending' command
                    commandWithReusableId = existingCommands.FirstOrDefault(d => d.State == CommandState.Pending);
                }
                else
                {
                    // We can't re-use the command if its status is Succeeded, Failed or Dismissed
                    commandWithReusableId = existingCommands.OrderBy(c => c.State).FirstOrDefault();
                }

                // Check that we can reuse the given command for the ID
                if (commandWithReusableId != null && duplicateHandler.CanReuseDuplicate(commandWithReusableId) == true)
                {
                    // Clear any delay so the command can run right away
                    if (clearDuplicateDelay == true)
                    { 
                        // Only the reused entry's delay is cleared; the queue service is not
                        // started on this path.
                        commandWithReusableId.DelayUntil = null;
                        commandWithReusableId.CommitChanges();
                    }

                    // Return the ID and signify this is a duplicate
                    commandId = commandWithReusableId.CommandId;

                    // The caller receives the existing command's ID, not a new one.
                    return RegisterCommandResult.Duplicate;
                }
            }

            // Go ahead and update the state
            IRegisteredCommand registeredCommand = command.Persist(priority);

            // Let the calling that we succeeded
            if (registeredCommand != null)
            {
                // Persist has already saved the entity, so this commits it a second time.
                registeredCommand.CommitChanges();

                // Start the service that helps run these commands in the background
                StartCommandQueueService();

                // If registered successfully, return the response and command ID
                commandId = registeredCommand.CommandId;

                return RegisterCommandResult.Registered;
            }

            // Otherwise, return an invalid result
            commandId = -1;

            return RegisterCommandResult.NotRegistered;
        }

        /// <summary>
        /// Returns at most one command: highest priority first, then the oldest ID among equal
        /// priorities, skipping entries whose delay is still in the future.
        /// </summary>
        public static IRegisteredCommand GetNextCommand()
        {
            // Look up the next pending command that is not delayed
            int pendingStateInt = (int)CommandState.Pending;
            // Delays are stored in UTC, so the comparison must use UTC as well.
            DateTime now = DateTime.UtcNow;

            List<IEntityPredicateExpression> expressions = new List<IEntityPredicateExpression>();
            expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.DelayUntil == null || c.DelayUntil < now));
            expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.StateInt == pendingStateInt));

            List<IEntitySortClause> entitySortClauses = new List<IEntitySortClause>();
            entitySortClauses.Add(new EntitySortClause("PriorityInt", false));
            entitySortClauses.Add(new EntitySortClause("CommandId"));

            // Grab the first command we can get that matches the given criteria
            IEnumerable<CommandEntity> commands = Repository.GetCollection<CommandEntity>(1, expressions, entitySortClauses.ToArray());

            return commands.FirstOrDefault();
        }

        /// <summary>
        /// Puts running commands back to pending with no delay so they run again; with a null or
        /// empty type every running command is reset.
        /// </summary>
        public static void ResetRunningCommandsState(string commandType = null)
        {
            int runningStateInt = (int)CommandState.Running;

            //Add for finding running ones
            List<IEntityPredicateExpression> expressions = new List<IEntityPredicateExpression>
            {
                new EntityPredicateExpression<CommandEntity>(c => c.StateInt == runningStateInt)
            };

            //Add if command type is specified
            if (!string.IsNullOrEmpty(commandType))
            {
                expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.CommandType == commandType));
            }

            //Find all running ones (with state running and the given type, if any)
            foreach (CommandEntity command in Repository.GetCollection<CommandEntity>(expressions))
            {
                command.StateInt = (int)CommandState.Pending;
                command.DelayUntil = null;

                command.Save();
            }
        }
        
        /// <summary>
        /// Deletes the pending commands of the given types, so they never run.
        /// </summary>
        public static void DeletePendingCommands(string[] commandTypes)
        {
            int pendingStateInt = (int)CommandState.Pending;
            List<string> types = commandTypes.ToList();

            // One predicate: deletes take a single filter.
            Repository.Delete<CommandEntity>(new EntityPredicateExpression<CommandEntity>(c => c.StateInt == pendingStateInt && types.Contains(c.CommandType)));
        }

        /// <summary>
        /// Clears the delay of the pending commands of the given types that a handler put off, and
        /// starts the queue so they run now.
        /// </summary>
        public static void RestartDelayedCommands(string[] commandTypes)
        {
            int pendingStateInt = (int)CommandState.Pending;
            List<string> types = commandTypes.ToList();

            foreach (CommandEntity command in Repository.GetCollection<CommandEntity>(new EntityPredicateExpression<CommandEntity>(c => c.StateInt == pendingStateInt && c.DelayUntil != null && types.Contains(c.CommandType))))
            {
                command.DelayUntil = null;
                command.Save();
            }

            StartCommandQueueService();
        }

        /// <summary>
        /// While any command is marked running the service is not started again, so a stale running
        /// state left in storage stops new registrations from starting it until
        /// ResetRunningCommandsState is called.
        /// </summary>
        private static void StartCommandQueueService()
        {
            // Only try to start the service up when no command is already running
            int runningState = (int)CommandState.Running;
            if (Repository.GetCount<CommandEntity>(new EntityPredicateExpression<CommandEntity>(c => c.StateInt == runningState)) <= 0)
            {
                // Grab a reference to the service
                IService commandQueueService;
                // Started only if a service with this exact name is registered; otherwise the
                // command stays pending until something else runs the queue.
                if (ApplicationServiceProvider.TryGetService("CommandQueueService", out commandQueueService) == true)
                {
                    ApplicationServiceScheduler.ImmediatelyRunServiceOnce(commandQueueService);
                }
            }
        }

        // Return a collection of duplicates by a combination of command type and parameters
        private static IEnumerable<CommandEntity> GetDuplicates(ICommand command)
        {
            List<IEntityPredicateExpression> predicates = new List<IEntityPredicateExpression>();
            predicates.Add(new EntityPredicateExpression<CommandEntity>(c => c.CommandType == command.CommandType));
            predicates.Add(new EntityPredicateExpression<CommandEntity>(c => c.Parameters == command.Parameters));

            return Repository.GetCollection<CommandEntity>(predicates, new EntitySortClause("CommandId"));
        }
    }
}
