/*
 * Maps a registered command's CommandType string to the handler that runs it. It returns false
 * with a null handler when the command is null, its type is empty, or the type matches neither
 * known name. The command is cast to CommandEntity with as, so any other IRegisteredCommand
 * implementation reaches the handler as null.
 */
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Service.Provider;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Handler
{
    public class CoreCommandHandlerProvider : ICommandHandlerProvider
    {
        #region Implementation of ICommandHandlerProvider

        public bool TryGetCommandHandler(IRegisteredCommand command, IApplication application, out ICommandHandler handler)
        {
            if (command == null || string.IsNullOrEmpty(command.CommandType))
            {
                handler = null;

                return false;
            }

            switch (command.CommandType)
            {
                case "RemoveRecordCommand":
                    handler = new RemoveRecordCommandHandler(command as CommandEntity, application);
                    return true;
                case "NewChecklistCommand":
                    handler = new NewChecklistCommandHandler(command as CommandEntity, application);
                    return true;
            }

            handler = null;
            return false;
        }

        #endregion
    }
}
