using Android.Content;
using Android.OS;
using Android.Support.V4.App;

namespace PrineVan.Mobile.Droid.Messaging.Notifications
{
    public static class AndroidNotificationChannel
    {
        /// <summary>
        /// Use this to set the channel ID for the notification builder. This also 
        /// externalizes most of the setup for the notification channel that a message is 
        /// sent through.
        /// 
        /// The current OS can also achieve a lot of the notifications without having 
        /// these channels set. Please only use this when users will be receiving the 
        /// message from this application because the OS supports the feature.
        /// 
        /// Here are the official guidelines for Android:
        ///     https://developer.android.com/guide/topics/ui/notifiers/notifications#ManageChannels
        /// </summary>
        public static NotificationCompat.Builder SetAndroidNotificationChannel( this NotificationCompat.Builder builder, Context context, string channelId )
        {
            // Below Android O the builder is returned as it is; channels exist only from O on.
            if ( builder != null
                && !string.IsNullOrEmpty( channelId )
                && Build.VERSION.SdkInt >= BuildVersionCodes.O
            )
            {
                // The channel is created before the id is set on the builder, so the notification
                // never refers to a missing channel.
                CreateNotificationChannel( context, channelId );
                builder.SetChannelId( channelId );
            }

            return builder;
        }

        /// <summary>
        /// Creates a notification channel if the channelId and Activity context is valid.
        /// Does not create a channel if the notification channel already exists.
        /// </summary>
        /// <param name="channelId">String ID of a notification channel with a name and
        /// description held in our application.</param>
        private static void CreateNotificationChannel( Context context, string channelId )
        {
            // create notification only if version supports it and
            // arguments are valid
            if ( Build.VERSION.SdkInt >= BuildVersionCodes.O
                && !string.IsNullOrEmpty( channelId )
                && context != null
            )
            {
                // Only known ids yield text; an unknown id creates no channel, but the builder
                // still gets the id.
                if ( TryGetNotificationChannelText( context, channelId, out string title, out string description ) )
                {
                    // we check again for a valid title if the texts are found
                    if ( !string.IsNullOrEmpty( title ) )
                    {
                        // Default importance; when a channel with this id already exists, Android
                        // keeps the existing settings.
                        var notificationChannel = new Android.App.NotificationChannel( channelId, title, Android.App.NotificationImportance.Default );
                        if ( !string.IsNullOrEmpty( description ) )
                        {
                            notificationChannel.Description = description;
                        }

                        var notificationManager = (Android.App.NotificationManager) context.GetSystemService( Context.NotificationService );
                        if ( notificationManager != null )
                        {
                            notificationManager.CreateNotificationChannel( notificationChannel );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the notification channel information necessary for creating a notification channel object.
        /// </summary>
        /// <param name="channelId">ID value defined in the static ID classes here.</param>
        /// <param name="title">Notification channel title value (optional).</param>
        /// <param name="description">Notification channel description value (optional)</param>
        private static bool TryGetNotificationChannelText( Context context, string channelId, out string title, out string description )
        {
            // Returns false with both outputs null for missing input or an unknown id.
            if ( string.IsNullOrEmpty( channelId )
                || context == null
            )
            {
                title = null;
                description = null;
                return false;
            }

            switch ( channelId )
            {
                // Only the record channel is known; its description stays null.
                case ID.RecordNotifications:
                    title = context.Resources.GetString( Resource.String.RecordSyncNotificationTitle );
                    description = null;
                    return true;
            }

            title = null;
            description = null;
            return false;
        }

        /// <summary>
        /// Each id needs a case in TryGetNotificationChannelText, or no channel is made for it.
        /// </summary>
        public static class ID
        {
            // see 'https://developer.android.com/guide/topics/ui/notifiers/notifications#CreateChannel'
            // for samples
            public const string RecordNotifications = "RecordNotifications_01";
        }
    }
}
