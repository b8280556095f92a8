// Stand-in for the Android framework: Android.Content contexts, content resolver and dialog event arguments.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    /// <summary>Interface to the application environment.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string WindowService = "window";

        public abstract ContentResolver ContentResolver { get; }

        public abstract PackageManager PackageManager { get; }

        public abstract string PackageName { get; }

        public abstract Resources Resources { get; }

        public abstract Resources.Theme Theme { get; }

        public abstract Java.IO.File GetExternalFilesDir(string type);

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        public abstract Java.Lang.Object GetSystemService(string name);

        public TypedArray ObtainStyledAttributes(int[] attrs)
        {
            return new TypedArray(attrs);
        }

        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);

        public abstract void SendBroadcast(Intent intent);

        public abstract void SendOrderedBroadcast(Intent intent, string receiverPermission);

        public abstract void StartActivity(Intent intent);

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public abstract ComponentName StartService(Intent service);

        public abstract void UnbindService(IServiceConnection conn);

        public abstract void UnregisterReceiver(BroadcastReceiver receiver);
    }

    /// <summary>
    /// A context of the app's single process. State that Android keeps per process (system services,
    /// preferences, resources, registered receivers) is shared by every wrapper; starting activities
    /// and services and sending broadcasts go to the ActivityManagerService.
    /// </summary>
    public class ContextWrapper : Context
    {
        /// <summary>The app's package name, from its manifest; set at boot.</summary>
        internal static string ProcessPackageName;

        /// <summary>The device folder that holds the app's storage; set at boot.</summary>
        internal static string DataFolder;
        internal static readonly Resources ProcessResources = new Resources();
        internal static readonly ContentResolver ProcessContentResolver = new ContentResolver();
        internal static readonly PackageManager ProcessPackageManager = new PackageManager();
        internal static readonly Dictionary<string, Java.Lang.Object> SystemServices = new Dictionary<string, Java.Lang.Object>
        {
            { AlarmService, new AlarmManager() },
            { ConnectivityService, new ConnectivityManager() },
            { InputMethodService, new InputMethodManager() },
            { NotificationService, new NotificationManager() },
            { WindowService, new WindowManager() }
        };

        /// <summary>The receivers registered with a context, for the host to deliver broadcasts to.</summary>
        internal static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        /// <summary>The context this one wraps, if any; activities, services and the application wrap none here.</summary>
        internal Context WrappedContext;

        private LayoutInflater layoutInflater;

        public virtual Context BaseContext => WrappedContext;

        public override ContentResolver ContentResolver => ProcessContentResolver;

        public override PackageManager PackageManager => ProcessPackageManager;

        public override string PackageName => ProcessPackageName;

        public override Resources Resources => ProcessResources;

        public override Resources.Theme Theme => ProcessResources.ProcessTheme;

        /// <summary>The app's folder on shared storage (Android/data/package/files), or its sub-folder of the type.</summary>
        public override Java.IO.File GetExternalFilesDir(string type)
        {
            string path = Path.Combine(Android.OS.Environment.ExternalStorageRoot.Path, "Android", "data", PackageName, "files", type ?? string.Empty);
            return new Java.IO.File(Directory.CreateDirectory(path).FullName);
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Get(name);
        }

        /// <summary>The process's system services; the layout inflater is this context's own.</summary>
        public override Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
            {
                return layoutInflater ?? (layoutInflater = new LayoutInflater(this));
            }
            return name != null && SystemServices.TryGetValue(name, out Java.Lang.Object service) ? service : null;
        }

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
            {
                Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            }
            return null;
        }

        public override void SendBroadcast(Intent intent)
        {
            ActivityManagerService.SendBroadcast(intent);
        }

        /// <summary>Delivered as SendBroadcast (receivers are taken in priority order there).</summary>
        public override void SendOrderedBroadcast(Intent intent, string receiverPermission)
        {
            ActivityManagerService.SendBroadcast(intent);
        }

        public override void StartActivity(Intent intent)
        {
            ActivityManagerService.Start(this, intent, -1);
        }

        public override ComponentName StartService(Intent service)
        {
            return ActivityManagerService.StartService(service);
        }

        public override void UnbindService(IServiceConnection conn)
        {
        }

        public override void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                Receivers.RemoveAll(r => r.Key == receiver);
            }
        }
    }

    /// <summary>Identifies an application component (package and class).</summary>
    public class ComponentName : Java.Lang.Object
    {
        internal ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        internal string PackageName { get; }

        internal string ClassName { get; }
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceDisconnected(ComponentName name);
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>Gives access to content by URI: files, the app's file provider and shared-storage documents.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>The authority of the documents on shared storage.</summary>
        internal const string ExternalDocuments = "com.android.externalstorage.documents";

        internal ContentResolver()
        {
        }

        /// <summary>
        /// Queries a file of the app's file provider or a shared-storage document: one row with its
        /// display name and size. The file provider leaves out the columns it does not know; the
        /// documents provider gives them as null. Null for other URIs, as for an unknown provider.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            string path = uri.Scheme == "content" ? GetPath(uri) : null;
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            Dictionary<string, object> row = new Dictionary<string, object> { { Provider.IOpenableColumns.DisplayName, Path.GetFileName(path) }, { "_size", new FileInfo(path).Length } };
            string[] columns = projection ?? new List<string>(row.Keys).ToArray();
            if (uri.Authority != ExternalDocuments)
            {
                columns = Array.FindAll(columns, row.ContainsKey);
            }
            return new MatrixCursor(columns, Array.ConvertAll(columns, c => row.TryGetValue(c, out object value) ? value : null));
        }

        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            Stream stream = OpenFile(uri, mode.Contains("w") ? FileAccess.ReadWrite : FileAccess.Read);
            return stream == null ? null : new ParcelFileDescriptor(new Java.IO.FileDescriptor(stream));
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return OpenFile(uri, FileAccess.Read);
        }

        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        /// <summary>Opens a file: URI, a content: URI of the app's file provider, or a shared-storage document.</summary>
        private static Stream OpenFile(Android.Net.Uri uri, FileAccess access)
        {
            string path = uri.Scheme == "file" ? uri.Path : uri.Scheme == "content" ? GetPath(uri) : null;
            return path == null ? null : new FileStream(path, access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate, access);
        }

        /// <summary>The file of a content URI: a shared-storage document (primary:path) or a file of the app's file provider.</summary>
        internal static string GetPath(Android.Net.Uri uri)
        {
            if (uri.Authority == ExternalDocuments)
            {
                string id = Android.Provider.DocumentsContract.GetDocumentId(uri);
                return id != null && id.StartsWith("primary:") ? Path.Combine(Android.OS.Environment.ExternalStorageRoot.Path, id.Substring(8)) : null;
            }
            return Android.Support.V4.Content.FileProvider.GetPath(uri);
        }
    }

    public class ContentUris : Java.Lang.Object
    {
        /// <summary>Appends the id as a last path segment.</summary>
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        {
            string text = contentUri.ToString();
            int end = text.IndexOfAny(new[] { '?', '#' });
            string head = end < 0 ? text : text.Substring(0, end);
            string tail = end < 0 ? string.Empty : text.Substring(end);
            return Android.Net.Uri.Parse(head.TrimEnd('/') + "/" + id + tail);
        }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked)
        {
            Which = which;
            IsChecked = isChecked;
        }

        public bool IsChecked { get; }

        public int Which { get; }
    }
}
