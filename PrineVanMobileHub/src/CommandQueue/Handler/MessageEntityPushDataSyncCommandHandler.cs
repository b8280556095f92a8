/*
 * Uploads one stored feedback message to the "feedback" endpoint and deletes it locally once the
 * server answers 201 Created. The constructor loads the message by the integer id in the command
 * parameters. ExecuteCommand returns Failed before any network work when no message was found.
 * GetRequestData sends the category, title and body.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using System.Net;
using System.Threading;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class MessageEntityPushDataSyncCommandHandler
        :
        BaseNetworkingCommandHandler<Feedback>
    {
        /// <summary>
        /// Null when the parameters are empty, are not an integer, or name no stored message.
        /// </summary>
        protected MessageEntity Message { get; private set; }

        protected override string TargetEndpoint
        {
            get
            {
                return "feedback";
            }
        }
        
        [InjectConstructor]
        public MessageEntityPushDataSyncCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
            int messageId;
            if (!string.IsNullOrEmpty(command.Parameters) && int.TryParse(command.Parameters, out messageId))
            {
                Message = Repository.GetSingle<MessageEntity, int>(messageId);
            }
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken token)
        {
            if (Message == null)
            {
                // No work to do, as the feedback message doesn't exist; 
                // this may occur if feedback message is added, uploaded, and then deleted before a new attempt is made to upload the data.
                return CommandHandlerResult.Failed;
            }

            return base.ExecuteCommand(token);
        }

        protected override Feedback GetRequestData()
        {
            // Unlike the other push handlers, this method has no null check of its own. It reads
            // Message directly, so it relies on Message having been found.
            return new Feedback() {
                Category = Message.Category,
                Title = Message.Title,
                Body = Message.Body
            };
        }

        protected override bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
            if (Message != null)
            {
                // Any status other than 201 Created goes to the base handling and leaves the
                // message stored.
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    // Once the message is deleted, a later run with the same id ends in Failed at
                    // ExecuteCommand.
                    Message.Delete();
                    result = CommandHandlerResult.Success;
                    return true;
                }
            }

            return base.TryHandleResponse(response, out result);
        }
    }
}
