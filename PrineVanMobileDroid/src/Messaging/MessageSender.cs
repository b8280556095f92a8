/*
 * Delivers application messages as Android broadcasts, either one at a time or in batches.
 * SendMessage turns one message into an intent whose action is the message name, with its content
 * in an extra. QueueMessage collects messages, and SendQueuedMessages later sends one intent per
 * distinct name with the contents joined by semicolons. Command state change messages stay inside
 * the app through the local broadcast manager; all other messages go out as ordered broadcasts.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Messaging.Messages;

namespace PrineVan.Mobile.Droid.Messaging
{
    public class MessageSender : IMessageSender
    {
        #region IMessageSender
        public void SendMessage( IMessage message )
        {
            if ( message == null )
            {
                return;
            }

            // The message name becomes the intent action that receivers filter on.
            Intent messageIntent = new Intent( message.Name );
            if ( !string.IsNullOrEmpty( message.MessageContent ) )
            {
                // Empty content leaves the intent without the extra, so receivers reading it get
                // no command id.
                messageIntent.PutExtra( MESSAGECONTENT_KEY, message.MessageContent );
            }

            if ( message is CommandStateChangeMessage )
            {
                LocalBroadcastManager.GetInstance( Context ).SendBroadcast( messageIntent );
            }
            else
            {
                // Ordered delivery passes the intent to matching receivers one after another, by
                // filter priority. The null argument requires no permission from receivers.
                Context.SendOrderedBroadcast( messageIntent, null );
            }
        }

        public void QueueMessage( IMessage message )
        {
            // The list is created on first use, even when the message turns out to be null.
            if ( QueuedMessages == null )
            {
                QueuedMessages = new List<IMessage>();
            }

            if ( message == null )
            {
                return;
            }

            QueuedMessages.Add( message );
        }

        public void SendQueuedMessages()
        {
            if ( QueuedMessages == null )
            {
                return;
            }

            // Messages are grouped by name. For example, three queued CommandSucceeded messages
            // with contents 4, 7 and 9 become one intent whose extra is "4;7;9".
            IEnumerable<IGrouping<string, IMessage>> messageGroups = QueuedMessages.GroupBy( m => m.Name );
            foreach ( IGrouping<string, IMessage> messageGroup in messageGroups )
            {
                Intent messageIntent = new Intent( messageGroup.Key );
                IList<string> messageContentItems = new List<string>();

                foreach ( IMessage message in messageGroup )
                {
                    // Messages without content add nothing. A group with no content at all is sent
                    // without the extra.
                    if ( !string.IsNullOrEmpty( message.MessageContent ) )
                    {
                        messageContentItems.Add( message.MessageContent );
                    }
                }

                if ( messageContentItems.Any() )
                {
                    messageIntent.PutExtra( MESSAGECONTENT_KEY, string.Join( MESSAGECONTENT_DIVIDER, messageContentItems.ToArray() ) );
                }

                // Routing is decided by the first message in the group only.
                if ( messageGroup.First() is CommandStateChangeMessage )
                {
                    LocalBroadcastManager.GetInstance( Context ).SendBroadcast( messageIntent );
                }
                else
                {
                    Context.SendOrderedBroadcast( messageIntent, null );
                }
            }

            // The queue is emptied only after every group has been sent. An exception during
            // sending leaves all queued messages in place.
            QueuedMessages.Clear();
        }
        #endregion

        #region Constructor(s)
        public MessageSender( Context context )
        {
            Context = context;
        }
        #endregion

        #region Protected Properties
        protected ICollection<IMessage> QueuedMessages { get; set; }
        #endregion

        #region Private Member(s)
        private Context Context;
        #endregion

        #region Public Constant(s)
        public const string MESSAGECONTENT_KEY = "MessageContent";
        /// <summary>
        /// Separator placed between contents when a group is batched into one intent.
        /// </summary>
        public const string MESSAGECONTENT_DIVIDER = ";";
        #endregion
    }
}
