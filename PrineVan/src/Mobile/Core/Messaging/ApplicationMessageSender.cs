/*
 * Routes application messages through one static, replaceable sender. With no sender set,
 * DefaultSender reports the no-op EmptyApplicationMessageSender, while the static methods skip the
 * call entirely.
 */
using PrineVan.Mobile.Core.Messaging.Messages;

namespace PrineVan.Mobile.Core.Messaging
{
    public static class ApplicationMessageSender
    {
        private static IMessageSender defaultSender;

        #region Properties
        
        public static IMessageSender DefaultSender
        {
            get
            {
                return defaultSender ?? EmptyApplicationMessageSender.Instance;
            }
            set { defaultSender = value; }
        }
        #endregion

        #region IMessageSender Members

        public static void SendMessage(IMessage message)
        {
            // Checks the backing field rather than DefaultSender, so with no sender set the call
            // is dropped. Null messages are never forwarded.
            if (defaultSender != null && message != null)
            {
                defaultSender.SendMessage(message);
            }
        }

        public static void QueueMessage(IMessage message)
        {
            if (defaultSender != null && message != null)
            {
                defaultSender.QueueMessage(message);
            }
        }

        public static void SendQueuedMessages()
        {
            if (defaultSender != null)
            {
                defaultSender.SendQueuedMessages();
            }
        }
        #endregion
    }
}
