/*
 * Queues a push of one message entity for sync, with the message ID as the only parameter.
 */
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class MessageEntityPushDataSyncCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                return false;
            }
        }
        
        public override string CommandType => "MessageEntityPushDataSyncCommand";

        protected MessageEntity Message { get; private set; }


        public MessageEntityPushDataSyncCommand(MessageEntity message)
        {
            Message = message;
        }
        
        /// <summary>
        /// The parameter string is the MessageId as text, such as "3" for 3. A null Message would
        /// throw here.
        /// </summary>
        protected override string GenerateParameters()
        {
            return Message.MessageId.ToString();
        }
    }
}
