using System.Threading;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    public class RemoveRecordCommandHandler : BaseCommandHandler
    {
        #region Properties

        /// <summary>
        /// The parameters that indicate the record that should have it's responsibility removed
        /// </summary>
        protected RemoveRecordCommand.Parameters Parameters { get; private set; }

        protected RecordEntity Record { get; private set; }

        #endregion

        #region Constructor

        public RemoveRecordCommandHandler(CommandEntity command, IApplication application)
            : base(command, application)
        {
            // Parse the parameters of the command and grab the record that should have its responsibility removed
            this.Parameters = RemoveRecordCommand.Parameters.Converter.GetParameters(command.Parameters);
            if (this.Parameters != null)
            {
                // The record is loaded once, when the handler is built; Record stays null if the
                // parameters did not parse or the record is missing.
                this.Record = Repository.GetSingle<RecordEntity, int>(this.Parameters.RecordIdentifier);
            }
        }

        #endregion

        #region Implementation of BaseCommandHandler

        protected override bool IsReadyToExecute()
        {
            bool readyToRun = base.IsReadyToExecute()
                && this.Parameters != null
                && this.Record != null;

            // The background lock is checked only while the application is locked; otherwise a
            // record lock does not hold the command back.
            if (readyToRun && this.Application.IsLocked())
            {
                readyToRun = !ApplicationRecordLocker.Instance.IsLocked(this.Parameters.RecordIdentifier, RecordLockPerspective.Background);
            }

            return readyToRun;
        }

        protected override void OnPreExecute()
        {
            if (this.Record != null)
            {
                // Lock the record so no changes can be made when commands are being uploaded
                ApplicationRecordLocker.Instance.Lock(this.Record, RecordLockPerspective.Foreground);
            }
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            if (this.Record != null)
            {
                // Remove responsibility
                this.Record.SyncActive = false;

                // Put "back in time" so it doesn't save over a user record that saved after this one.  This will actually move it back to the top of the list (dashboard)
                this.Record.WorkflowEntityStateName = this.Record.SyncWorkflowEntityStateName;
                // Related record commands are deleted only after the record saved; a failed save
                // leaves them in place and returns Failed.
                if (this.Record.Save() == true)
                {
                    // Remove any record commands that still exist
                    foreach (RecordCommandEntity recordRelatedCommand in Repository.GetCollection<RecordCommandEntity>(new EntityPredicateExpression<RecordCommandEntity>(rc => rc.RecordId == this.Record.RecordId)))
                    {
                        recordRelatedCommand.Delete();
                    }

                    return CommandHandlerResult.Success;
                }
            }

            return CommandHandlerResult.Failed;
        }

        /// <summary>
        /// Runs for every returned result, including Failed, so the event is logged and the lock
        /// released even when nothing was removed.
        /// </summary>
        protected override void OnExecuteComplete(CommandHandlerResult result)
        {
            // Log that this took place
            UserActions.RecordRecordEvent("Responsibility Removed", this.Record);

            // Remove the lock on the application
            ApplicationRecordLocker.Instance.Unlock(RecordLockPerspective.Foreground);
        }

        #endregion
    }
}
