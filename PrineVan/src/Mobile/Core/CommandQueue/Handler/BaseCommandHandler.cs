/*
 * Base class for command handlers that run queued CommandEntity rows. The readiness check pushes a
 * not-ready command's DelayUntil forward. Execute moves the row to Running, runs the subclass's
 * ExecuteCommand and turns any exception into an Error result. The final Succeeded or Failed state
 * is stored only when HandleSuccess or HandleFailure is called. Each state change is saved on the
 * same Command entity, and Running, Succeeded and Failed are also announced with a
 * CommandStateChangeMessage. Subclasses plug in through the protected virtual hooks.
 */
using System;
using System.Threading;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Messaging.Messages;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    public abstract class BaseCommandHandler : ICommandHandler, IDisposable
    {
        #region ICommandHandler Implementation

        IRegisteredCommand ICommandHandler.Command
        {
            get { return Command; }
        }

        #endregion

        #region Properties

        protected CommandEntity Command { get; private set; }

        protected IApplication Application { get; private set; }

        /// <summary>
        /// Default wait of five minutes before a command that was not ready is offered again;
        /// subclasses can override it.
        /// </summary>
        public virtual TimeSpan DelayWhenNotReady
        {
            get { return new TimeSpan(0, 5, 0); }
        }

        /// <summary>
        /// Context attached to every log and error record from this handler, e.g.
        /// "CommandId:7,CommandType:RemoveRecordCommand".
        /// </summary>
        protected string CommandLogContext { get { return string.Format("CommandId:{0},CommandType:{1}", this.Command.CommandId, this.Command.CommandType); } }

        #endregion

        #region Constructor 

        public BaseCommandHandler(CommandEntity command, IApplication application)
        {
            this.Command = command;
            this.Application = application;
        }

        #endregion

        #region ICommandHandler Implementation

        /// <summary>
        /// Runs the subclass check. When the answer is no, it sets DelayUntil to now plus
        /// DelayWhenNotReady and saves, so CommandRegistrar.GetNextCommand skips the row until
        /// then. For example, checked at 10:00 UTC with the default delay, the command is not
        /// picked again before 10:05. The state itself is left unchanged.
        /// </summary>
        bool ICommandHandler.IsReadyToExecute()
        {
            bool readyToExecute = this.IsReadyToExecute();
            if (readyToExecute == false)
            {
                // Delay this command for another test
                this.Command.DelayUntil = DateTime.UtcNow.Add(this.DelayWhenNotReady);
                this.Command.Save();

                ApplicationUsage.Debug(string.Format("Command {0} Delayed", this.Command.CommandType), CommandLogContext);
            }

            return readyToExecute;
        }

        /// <summary>
        /// Always true here, so a handler without an override is never delayed.
        /// </summary>
        protected virtual bool IsReadyToExecute()
        {
            return true;
        }

        /// <summary>
        /// PreExecute, ExecuteCommand and OnExecuteComplete run in that order inside one try. An
        /// exception from any of them, including the save in PreExecute, gives Error and skips the
        /// remaining steps. The row then keeps whatever state was last saved, which is Running if
        /// PreExecute got that far.
        /// </summary>
        public CommandHandlerResult Execute(CancellationToken cancellation)
        {
            CommandHandlerResult result;

            try
            {
                // Prepare this command for execution
                this.PreExecute();

                // Go ahead and run this command
                result = this.ExecuteCommand(cancellation);

                // Alert the command that it's finished
                this.OnExecuteComplete(result);
            }
            catch (Exception error)
            {
                result = CommandHandlerResult.Error;

                ApplicationUsage.RecordError(error, "Error running command", CommandLogContext);
            }

            return result;
        }

        #endregion

        #region Abstract Methods

        protected abstract CommandHandlerResult ExecuteCommand(CancellationToken cancellation);

        #endregion

        #region Methods

        /// <summary>
        /// Saves the Running state before the subclass hook runs, so the row is marked running
        /// while OnPreExecute and ExecuteCommand work. While any row is Running, CommandRegistrar
        /// does not start the queue service.
        /// </summary>
        protected void PreExecute()
        {
            ((IRegisteredCommand)this.Command).State = CommandState.Running;
            this.Command.Save();

            this.OnPreExecute();

            // Send message that the command is now running
            ApplicationMessageSender.SendMessage(new CommandStateChangeMessage(CommandState.Running, this.Command.CommandId));

            // Log the fact that the command is running
            ApplicationUsage.Debug(string.Format("Command {0} Running", this.Command.CommandType), CommandLogContext);
        }

        protected virtual void OnPreExecute()
        { }

        /// <summary>
        /// An override that does not call base drops this completion log line.
        /// </summary>
        protected virtual void OnExecuteComplete(CommandHandlerResult result)
        {
            ApplicationUsage.Debug(string.Format("Command {0} Completed with result {1}", this.Command.CommandType, GetResultName(result)), CommandLogContext);
        }

        public void HandleSuccess()
        {
            ((IRegisteredCommand)this.Command).State = CommandState.Succeeded;
            this.Command.Save();

            this.OnHandleSuccess();

            // Send message that the command succeeded
            ApplicationMessageSender.SendMessage(new CommandStateChangeMessage(CommandState.Succeeded, this.Command.CommandId));
        }

        protected virtual void OnHandleSuccess()
        { }

        /// <summary>
        /// When the application, its context or its storage is missing, nothing is saved and no
        /// message is sent, so the row keeps its earlier state.
        /// </summary>
        public void HandleFailure()
        {
            // If the storage is not in a handleable state for some reason, don't handle failure
            if (this.Application != null && this.Application.Context != null && this.Application.Storage != null)
            {
                ((IRegisteredCommand)this.Command).State = CommandState.Failed;
                this.Command.Save();

                this.OnHandleFailure();
                
                // Send message that the command failed
                ApplicationMessageSender.SendMessage(new CommandStateChangeMessage(CommandState.Failed, this.Command.CommandId));
            }
        }

        protected virtual void OnHandleFailure()
        { }

        /// <summary>
        /// Display names for log lines; any value outside the five listed cases prints as Unknown.
        /// </summary>
        private static string GetResultName(CommandHandlerResult result)
        {
            switch (result)
            {
                case CommandHandlerResult.Cancelled:
                    return "Cancelled";
                case CommandHandlerResult.Error:
                    return "Error";
                case CommandHandlerResult.Failed:
                    return "Failed";
                case CommandHandlerResult.Success:
                    return "Success";
                case CommandHandlerResult.TimedOut:
                    return "Timed Out";
                default:
                    return "Unknown";
            }
        }

        #endregion

        #region IDisposable Implementation

        public virtual void Dispose()
        { }

        #endregion
    }
}
