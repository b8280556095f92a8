// Stand-in for the Android framework: Android.Support.V4.Content compat helpers, file provider and local broadcasts.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>Whether the user has granted the runtime permission (none is held until the app asks for it).</summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return RuntimePermissions.IsGranted(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>The colour resource's value (ARGB) from the app's values files.</summary>
        public static int GetColor(Context context, int id)
        {
            return Android.Content.Res.ResourceTable.ToColor(Android.Content.Res.ResourceTable.GetValue(id, "Color"));
        }

        /// <summary>The drawable resource as a drawable, or null for id 0.</summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            return id == 0 ? null : new StandInDrawable(id, null);
        }
    }

    /// <summary>
    /// The app's runtime permissions, kept in the phone's storage as Android keeps them: the user
    /// answers each request (the phone grants unless set to deny) and a grant holds until withdrawn.
    /// </summary>
    internal static class RuntimePermissions
    {
        /// <summary>Whether the phone's user refuses the requests.</summary>
        internal static bool Deny;

        private static string Kept => System.IO.Path.Combine(ContextWrapper.DataFolder, "runtime_permissions");

        internal static bool IsGranted(string permission)
        {
            lock (typeof(RuntimePermissions))
            {
                return System.IO.File.Exists(Kept) && System.IO.File.ReadAllLines(Kept).Contains(permission);
            }
        }

        /// <summary>The user's answer to a request: each permission granted (and kept) or refused.</summary>
        internal static Permission[] Answer(string[] permissions)
        {
            lock (typeof(RuntimePermissions))
            {
                if (!Deny)
                {
                    System.IO.File.AppendAllLines(Kept, permissions.Where(p => !IsGranted(p)).Distinct());
                }
                return permissions.Select(p => Deny ? Permission.Denied : Permission.Granted).ToArray();
            }
        }

        /// <summary>The user withdraws every grant (in the phone's settings for the app).</summary>
        internal static void Withdraw()
        {
            lock (typeof(RuntimePermissions))
            {
                System.IO.File.Delete(Kept);
            }
        }
    }

    /// <summary>Shares the app's files as content://authority/root-name/relative-path, by the paths file its manifest entry names.</summary>
    public class FileProvider : ContentProvider
    {
        public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            string path = System.IO.Path.GetFullPath(file.Path);
            KeyValuePair<string, string> root = Roots(authority).Where(r => path.StartsWith(r.Value)).OrderByDescending(r => r.Value.Length).FirstOrDefault();
            if (root.Key == null)
            {
                throw new System.ArgumentException("Failed to find configured root that contains " + path);
            }
            string relative = path.Substring(root.Value.Length).TrimStart('/');
            return Uri.Parse("content://" + authority + "/" + root.Key + "/" + string.Join("/", relative.Split('/').Select(System.Uri.EscapeDataString)));
        }

        /// <summary>The file of a content URI made by GetUriForFile, or null.</summary>
        internal static string GetPath(Uri uri)
        {
            string[] segments = uri.GetPathSegments();
            string root = segments.Length < 1 ? null : Roots(uri.Authority).FirstOrDefault(r => r.Key == segments[0]).Value;
            return root == null ? null : System.IO.Path.Combine(new[] { root }.Concat(segments.Skip(1)).ToArray());
        }

        /// <summary>The provider's roots (name, folder) from the manifest's paths file.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Roots(string authority)
        {
            XNamespace android = Android.Content.Res.ResourceTable.AndroidNamespace;
            XElement provider = Android.App.ActivityManagerService.Manifest.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(android + "authorities") == authority);
            string resource = (string)provider?.Elements("meta-data").FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS")?.Attribute(android + "resource");
            XDocument paths = resource == null ? null : Android.Content.Res.ResourceTable.LoadFile("xml", resource.Split('/').Last());
            foreach (XElement entry in paths?.Root.Elements() ?? Enumerable.Empty<XElement>())
            {
                string folder = entry.Name.LocalName == "external-path" ? Android.OS.Environment.ExternalStorageRoot.Path
                    : entry.Name.LocalName == "external-files-path" ? Android.App.Application.Context.GetExternalFilesDir(null).Path
                    : entry.Name.LocalName == "files-path" ? System.IO.Path.Combine(ContextWrapper.DataFolder, "files") : null;
                if (folder != null)
                {
                    yield return new KeyValuePair<string, string>((string)entry.Attribute("name"), System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, (string)entry.Attribute("path") ?? ".")).TrimEnd('/'));
                }
            }
        }
    }

    /// <summary>Receivers registered for broadcasts within the app's process, apart from the global ones.</summary>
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

        /// <summary>Sends the intent to the receivers registered here whose filter has its action, on the main thread; returns whether any has.</summary>
        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (Receivers)
            {
                targets = Receivers.Where(r => r.Value.Actions.Contains(intent.Action)).Select(r => r.Key).ToList();
            }
            targets.ForEach(receiver => MainThread.Post(() => receiver.OnReceive(Android.App.Application.Context, intent)));
            return targets.Count > 0;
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
