/*
 * Builds a message named after a command's new state, with the command id as text; Succeeded with
 * id 42 gives "CommandSucceeded" and "42".
 */
using PrineVan.Mobile.Core.CommandQueue;

namespace PrineVan.Mobile.Core.Messaging.Messages
{
    public class CommandStateChangeMessage : IMessage
    {
        public string Name
        {
            get;
            private set;
        }

        public string MessageContent
        {
            get;
            private set;
        }

        public CommandStateChangeMessage(CommandState newState, int commandId)
        {
            Name = GetMessageName(newState);
            MessageContent = commandId.ToString();
        }

        /// <summary>
        /// Only Running, Succeeded and Failed have names; any other state throws
        /// InvalidOperationException, so the constructor fails for it. Because this is called from
        /// the constructor, an override runs before the subclass constructor body.
        /// </summary>
        protected virtual string GetMessageName(CommandState newState)
        {
            switch (newState)
            {
                case CommandState.Running:
                    return "CommandRunning";
                case CommandState.Succeeded:
                    return "CommandSucceeded";
                case CommandState.Failed:
                    return "CommandFailed";
                default:
                    throw new System.InvalidOperationException("No Message for the command state: " + newState.ToString());
            }
        }
    }
}
