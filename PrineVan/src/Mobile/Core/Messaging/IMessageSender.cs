/*
 * Sends app messages either at once or by queuing them; queued messages wait for a later
 * SendQueuedMessages call.
 */
using PrineVan.Mobile.Core.Messaging.Messages;

namespace PrineVan.Mobile.Core.Messaging
{
    public interface IMessageSender
    {
        void SendMessage(IMessage message);

        void QueueMessage(IMessage message);

        void SendQueuedMessages();
    }
}
