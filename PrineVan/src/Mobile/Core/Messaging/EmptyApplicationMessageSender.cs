/*
 * Provides a do-nothing message sender, shared as one lazily created instance, which
 * ApplicationMessageSender.DefaultSender returns when no real sender is set.
 */
using PrineVan.Mobile.Core.Messaging.Messages;

namespace PrineVan.Mobile.Core.Messaging
{
    public class EmptyApplicationMessageSender : IMessageSender
    {
        private static IMessageSender instance;

        #region Constructor

        private EmptyApplicationMessageSender()
        {
        }

        #endregion

        #region IMessageSender Members

        public void SendMessage(IMessage message)
        {
        }

        public void QueueMessage(IMessage message)
        {
        }

        public void SendQueuedMessages()
        {
        }
        #endregion

        #region Singleton

        public static IMessageSender Instance
        {
            get
            {
                // The private constructor makes this getter the only way to get an instance; it is
                // created on first access and reused afterwards.
                if (EmptyApplicationMessageSender.instance == null)
                {
                    EmptyApplicationMessageSender.instance = new EmptyApplicationMessageSender();
                }

                return EmptyApplicationMessageSender.instance;
            }
        }
        #endregion
    }
}
