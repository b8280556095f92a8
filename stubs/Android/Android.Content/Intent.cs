// Stand-in for the Android framework: Android.Content intents, intent filters and broadcast receivers.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        GrantPersistableUriPermission = 64,
        ClearTask = 32768,
        NoAnimation = 65536,
        ClearTop = 67108864,
        NewTask = 268435456,
        NoHistory = 1073741824
    }

    /// <summary>A description of an operation: action, data, type, categories, target component, flags and extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        /// <summary>
        /// Categories go into a list, so adding the same category twice keeps both entries, while
        /// Android keeps an intent's categories in a set.
        /// </summary>
        internal readonly List<string> Categories = new List<string>();
        private Bundle extras;

        public Intent()
        {
        }

        /// <summary>
        /// The package context is ignored; only the class is kept, and ResolveActivity later pairs
        /// it with ContextWrapper.ProcessPackageName rather than with the context's package, as
        /// Android does.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>The app class this intent starts, when it was made for one.</summary>
        internal Type ComponentType { get; set; }

        /// <summary>The package the intent is limited to.</summary>
        internal string Package { get; set; }

        /// <summary>The MIME type of the data.</summary>
        internal string MimeType { get; set; }

        public virtual string Action { get; set; }

        public virtual Android.Net.Uri Data { get; set; }

        /// <summary>
        /// This gives the intent's own bundle, so changes to it change the intent's extras;
        /// Android's getExtras gives a copy. It is null until the first PutExtra or Put.
        /// </summary>
        public virtual Bundle Extras => extras;

        public virtual ActivityFlags Flags { get; set; }

        /// <summary>Wraps the target in an ACTION_CHOOSER intent with the target and title as extras.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            Intent chooser = new Intent("android.intent.action.CHOOSER");
            chooser.Put("android.intent.extra.INTENT", target);
            chooser.Put("android.intent.extra.TITLE", title);
            return chooser;
        }

        public virtual Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public virtual Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public virtual bool GetBooleanExtra(string name, bool defaultValue)
        {
            return extras == null ? defaultValue : extras.Get(name, defaultValue);
        }

        public virtual int GetIntExtra(string name, int defaultValue)
        {
            return extras == null ? defaultValue : extras.Get(name, defaultValue);
        }

        public virtual string[] GetStringArrayExtra(string name)
        {
            return extras?.Get<string[]>(name, null);
        }

        public virtual string GetStringExtra(string name)
        {
            return extras?.Get<string>(name, null);
        }

        public virtual Intent PutExtra(string name, bool value)
        {
            return Put(name, value);
        }

        public virtual Intent PutExtra(string name, int value)
        {
            return Put(name, value);
        }

        public virtual Intent PutExtra(string name, string value)
        {
            return Put(name, value);
        }

        public virtual Intent PutExtra(string name, string[] value)
        {
            return Put(name, value);
        }

        public virtual Intent PutExtra(string name, IParcelable value)
        {
            return Put(name, value);
        }

        /// <summary>The component that handles this intent: its own target class, else what the package manager resolves.</summary>
        public virtual ComponentName ResolveActivity(PackageManager pm)
        {
            if (ComponentType != null)
            {
                return new ComponentName(ContextWrapper.ProcessPackageName, ComponentType.FullName);
            }
            ResolveInfo info = pm.ResolveActivity(this, 0);
            // When the package manager resolves the intent, the component has the activity's
            // package but a null class name, unlike Android, which also fills in the activity's
            // class.
            return info?.ActivityInfo == null ? null : new ComponentName(info.ActivityInfo.PackageName, null);
        }

        public virtual Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>Sets the data and clears the type, as Android does.</summary>
        public virtual Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            MimeType = null;
            return this;
        }

        public virtual Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            MimeType = type;
            return this;
        }

        public virtual Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public virtual Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        /// <summary>Sets the type and clears the data, as Android does.</summary>
        public virtual Intent SetType(string type)
        {
            MimeType = type;
            Data = null;
            return this;
        }

        internal Intent Put(string name, object value)
        {
            if (extras == null)
            {
                extras = new Bundle();
            }
            extras.Put(name, value);
            return this;
        }
    }

    public enum IntentFilterPriority
    {
        SystemHighPriority = 1000
    }

    /// <summary>The actions a receiver accepts, with its priority for ordered broadcasts.</summary>
    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public int Priority { get; set; }

        public void AddAction(string action)
        {
            if (!Actions.Contains(action))
            {
                Actions.Add(action);
            }
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }
    }
}
