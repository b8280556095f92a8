/*
 * Posts a system notification when a record has been pushed successfully. The receiver first
 * honors the AllowPushNotifications setting, then reads the command id from the message content
 * extra and loads the command. For a push record command that has a snapshot and a target workflow
 * state, it loads the record and builds a notification titled with the form title and the record
 * title. Tapping the notification opens the history screen.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Droid.Activities;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Messaging.Notifications;

namespace PrineVan.Mobile.Droid.Messaging.BroadcastReceivers
{
    public class RecordSyncBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// A static counter used as the notification id. Each notification gets a new id, so none
        /// replaces an earlier one while the process lives.
        /// </summary>
        public static int UniqueNotificationId;

        #region Protected
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        #endregion

        #region BroadcastReceiver overrides
        public override void OnReceive( Context context, Intent intent )
        {
            // Notifications stay on by default when the application context or its settings are
            // not yet available.
            bool sendNotifications = true;

            if ( VelocityApplication.Context != null
                && VelocityApplication.Context.Settings != null
            )
            {
                // A stored false stops here, before any command lookup or notification work.
                sendNotifications = VelocityApplication.Context.Settings.GetBooleanValue( "AllowPushNotifications", true );
            }

            if ( !sendNotifications )
            {
                return;
            }

            var notificationManager = (NotificationManager) context.GetSystemService( Context.NotificationService );
            // Built before the command is checked, so it exists even when no notification follows.
            // It targets HistoryActivity with request code 0 and no flags.
            PendingIntent intentObject = PendingIntent.GetActivity( context, 0, new Intent( context, typeof( HistoryActivity ) ), 0 );

            string commandIdBundle = intent.GetStringExtra( MessageSender.MESSAGECONTENT_KEY );
            if ( !string.IsNullOrEmpty( commandIdBundle )
                && int.TryParse( commandIdBundle, out int commandId )
            )
            {
                RecordEntity record = null;
                CommandEntity command = Repository.GetSingle<CommandEntity, int>( commandId );
                // Only push record commands qualify; commands of any other type post nothing.
                if ( command != null
                    && command.CommandType == nameof( PushRecordCommand )
                )
                {
                    // Converts the command's Parameters text into a typed object that holds the
                    // snapshot and the target workflow state name.
                    PushRecordCommand.Parameters commandParameters = PushRecordCommand.Parameters.Converter.GetParameters( command.Parameters );

                    RecordSnapshotEntity snapshot = commandParameters.RecordSnapshot;
                    // Both values must be present. A push with no target state name posts nothing.
                    if ( snapshot != null
                        && !string.IsNullOrEmpty( commandParameters.TargetWorkflowEntityStateName )
                    )
                    {
                        record = Repository.GetSingle<RecordEntity, int>( snapshot.RecordId );

                        // A record deleted in the meantime gets no notification.
                        if ( record == null )
                        {
                            return;
                        }
                        var recordDefinition = VelocityApplication.GetFormByEntityName( record.WorkflowEntityName );
                        // If no form definition is found, the title is null, and string.Format
                        // renders it as empty, giving " - " followed by the record title.
                        string formTitle = recordDefinition?.Title.Evaluate();

                        // For example, form title "Audit" and record title "Site 3" give "Audit -
                        // Site 3".
                        string autoMessage = string.Format( "{0} - {1}", formTitle, record.Title );
                        string completedMessage = context.Resources.GetText( Resource.String.RecordSyncNotificationMessage );

                        Notification notification = new Android.Support.V4.App.NotificationCompat
                            .Builder( context )
                            .SetContentIntent( intentObject )
                            .SetContentTitle( autoMessage )
                            .SetContentText( completedMessage )
                            .SetSmallIcon( Resource.Mipmap.icon )
                            .SetAndroidNotificationChannel( context, AndroidNotificationChannel.ID.RecordNotifications )
                            .SetColor( ContextCompat.GetColor( context, Resource.Color.accent ) )
                            .Build();

                        // The increment happens after the value is read, so the first notification
                        // uses id 0, the next 1, and so on.
                        notificationManager.Notify( UniqueNotificationId++, notification );
                    }
                }
            }
        }
        #endregion
    }
}
