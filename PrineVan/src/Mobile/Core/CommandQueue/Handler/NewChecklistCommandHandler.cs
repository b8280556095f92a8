/*
 * Handles a new-checklist command. When the parsed parameters name a root checklist listed in the
 * app's MyChecklistIds setting, it queues a download command for the new checklist through
 * CommandRegistrar. Otherwise, or when the parameters could not be parsed, it still returns
 * Success with nothing queued.
 */
using System.Linq;
using System.Threading;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    public class NewChecklistCommandHandler : BaseCommandHandler
    {
        #region Properties

        /// <summary>
        /// The parameters that indicate the checklist that was created
        /// </summary>
        protected NewChecklistCommand.Parameters Parameters { get; private set; }

        #endregion

        #region Constructor

        public NewChecklistCommandHandler(CommandEntity command, IApplication application)
            : base(command, application)
        {
            // Parse the parameters of the command to find the checklist that was created
            this.Parameters = NewChecklistCommand.Parameters.Converter.GetParameters(command.Parameters);
        }

        #endregion

        #region Implementation of BaseCommandHandler

        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            if (this.Parameters != null && IsMyChecklist(this.Parameters.RootChecklistId, this.Application))
            {
                // Registered at Normal priority, and the returned result, whether Registered,
                // Duplicate or NotRegistered, is ignored.
                CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(this.Parameters.ChecklistId));
            }

            return CommandHandlerResult.Success;
        }

        #endregion

        public static bool IsMyChecklist(int rootChecklistId, IApplication application)
        {

            if (application == null)
            {
                return false;
            }

            string myChecklistIdString;
            if (application != null
                && application.Context != null
                && application.Context.Settings != null
                && application.Context.Settings.TryGetTextValue("MyChecklistIds", out myChecklistIdString)
                && string.IsNullOrEmpty(myChecklistIdString) == false)
            {
                // The setting is a comma-separated id list; "4,12,30" with root 12 gives true. An
                // empty or non-numeric piece, as in "4,,12", makes int.Parse throw. When called
                // from ExecuteCommand, that exception reaches Execute, which returns Error.
                return myChecklistIdString.Split(',').Select(s => int.Parse(s)).Contains(rootChecklistId);
            }

            return false;
        }
    }
}
