// Stand-in for the Android framework: Android.Support.V4.Content compat helpers, file provider and local broadcasts.
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Uri = Android.Net.Uri;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>Permissions are granted unless the host decides otherwise.</summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }

        /// <summary>The colour resource's value; colours are visual, so the stand-in gives 0.</summary>
        public static int GetColor(Context context, int id)
        {
            return 0;
        }

        /// <summary>The drawable resource as a drawable, or null for id 0.</summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            return id == 0 ? null : new StandInDrawable(id, null);
        }
    }

    public class FileProvider : ContentProvider
    {
        /// <summary>The content URI of a file shared by the provider; the host maps files to URIs, so none is made here.</summary>
        public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return null;
        }
    }

    /// <summary>Receivers registered for broadcasts within the app's process; the host delivers them.</summary>
    public sealed class LocalBroadcastManager : Java.Lang.Object
    {
        private static readonly LocalBroadcastManager instance = new LocalBroadcastManager();

        internal readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        private LocalBroadcastManager()
        {
        }

        public static LocalBroadcastManager GetInstance(Context context)
        {
            return instance;
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
            {
                Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            }
        }

        /// <summary>Sends the intent to the receivers whose filter has its action (the host delivers it); returns whether any has.</summary>
        public bool SendBroadcast(Intent intent)
        {
            lock (Receivers)
            {
                return Receivers.Exists(r => r.Value.Actions.Contains(intent.Action));
            }
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                Receivers.RemoveAll(r => r.Key == receiver);
            }
        }
    }
}

namespace Android.Support.V4.Content.Res
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
