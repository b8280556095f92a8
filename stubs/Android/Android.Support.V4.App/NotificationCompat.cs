// Stand-in for the Android framework: Android.Support.V4.App notification builder.
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            /// <summary>
            /// The context is ignored in this stub, unlike Android's builder, which keeps it for
            /// building the notification.
            /// </summary>
            public Builder(Context context)
            {
            }

            public virtual Notification Build()
            {
                return new Notification
                {
                    ChannelId = notification.ChannelId,
                    Color = notification.Color,
                    ContentIntent = notification.ContentIntent,
                    ContentText = notification.ContentText,
                    ContentTitle = notification.ContentTitle,
                    SmallIcon = notification.SmallIcon
                };
            }

            public virtual Builder SetChannelId(string channelId)
            {
                notification.ChannelId = channelId;
                return this;
            }

            public virtual Builder SetColor(int argb)
            {
                notification.Color = argb;
                return this;
            }

            public virtual Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.ContentText = text;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.ContentTitle = title;
                return this;
            }

            public virtual Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }
        }
    }
}
