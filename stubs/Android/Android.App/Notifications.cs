// Stand-in for the Android framework: Android.App alarms, pending intents and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum AlarmType
    {
        Rtc = 1
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        NoCreate = 536870912
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    /// <summary>An intent handed to the system to start later: an activity, a service or a broadcast.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        internal enum Kind
        {
            Activity,
            Service,
            Broadcast
        }

        private static readonly List<PendingIntent> Created = new List<PendingIntent>();

        private PendingIntent(Kind target, Context context, int requestCode, Intent intent)
        {
            Target = target;
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
        }

        internal Kind Target { get; }

        internal Context Context { get; }

        internal int RequestCode { get; }

        internal Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(Kind.Activity, context, requestCode, intent, flags);
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(Kind.Broadcast, context, requestCode, intent, flags);
        }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(Kind.Service, context, requestCode, intent, flags);
        }

        /// <summary>
        /// As Android: an existing pending intent of the same kind, request code and equal intent
        /// (action, data, type, package, component, categories; extras do not count) is returned,
        /// with its extras replaced under UpdateCurrent; NoCreate returns null instead of creating one.
        /// </summary>
        private static PendingIntent Get(Kind target, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (Created)
            {
                PendingIntent existing = Created.FirstOrDefault(p => p.Target == target && p.RequestCode == requestCode && SameFilter(p.Intent, intent));
                if (existing != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                    {
                        existing.Intent = intent;
                    }
                    return existing;
                }
                if ((flags & PendingIntentFlags.NoCreate) != 0)
                {
                    return null;
                }
                PendingIntent created = new PendingIntent(target, context, requestCode, intent);
                Created.Add(created);
                return created;
            }
        }

        /// <summary>Takes the pending intent out of the system's list, so that NoCreate no longer finds it.</summary>
        public virtual void Cancel()
        {
            lock (Created)
            {
                Created.Remove(this);
            }
        }

        /// <summary>Performs the operation: starts the activity (in a new task) or the service, or sends the broadcast.</summary>
        internal void Send()
        {
            switch (Target)
            {
                case Kind.Activity:
                    ActivityManagerService.Start(Context, Intent.AddFlags(ActivityFlags.NewTask), -1);
                    break;
                case Kind.Service:
                    ActivityManagerService.StartService(Intent);
                    break;
                default:
                    ActivityManagerService.SendBroadcast(Intent);
                    break;
            }
        }

        private static bool SameFilter(Intent a, Intent b)
        {
            return a.Action == b.Action && a.Data?.ToString() == b.Data?.ToString() && a.MimeType == b.MimeType && a.Package == b.Package
                && a.ComponentType == b.ComponentType && a.Categories.OrderBy(c => c).SequenceEqual(b.Categories.OrderBy(c => c));
        }
    }

    /// <summary>The alarms set by the app; the ActivityManagerService fires them when due.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        internal readonly List<Alarm> Alarms = new List<Alarm>();

        internal AlarmManager()
        {
        }

        /// <summary>Removes the alarms set with the pending intent (equal intents share one pending intent).</summary>
        public virtual void Cancel(PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(a => a.Operation == operation);
            }
        }

        /// <summary>Sets a repeating alarm; one already set for the same pending intent is replaced.</summary>
        public virtual void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(a => a.Operation == operation);
                Alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, IntervalMillis = intervalMillis, Operation = operation });
            }
        }

        internal sealed class Alarm
        {
            internal AlarmType Type;
            internal long TriggerAtMillis;
            internal long IntervalMillis;
            internal PendingIntent Operation;
        }
    }

    /// <summary>A built notification, with what its builder set.</summary>
    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal int Color;
        internal PendingIntent ContentIntent;
        internal string ContentText;
        internal string ContentTitle;
        internal int SmallIcon;
    }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; }

        internal string Name { get; }

        internal NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    /// <summary>The channels and the notifications posted by the app, by id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        internal readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();

        internal NotificationManager()
        {
        }

        public virtual void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Channels)
            {
                Channels[channel.Id] = channel;
            }
        }

        public virtual void Notify(int id, Notification notification)
        {
            lock (Posted)
            {
                Posted[id] = notification;
            }
        }
    }
}
