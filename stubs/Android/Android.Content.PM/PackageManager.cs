// Stand-in for the Android framework: Android.Content.PM package manager and permission results.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ActivityInfo : PackageItemInfo
    {
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    /// <summary>
    /// Answers which installed apps handle an intent. Besides the app, the device has a browser with
    /// a custom tabs service (com.android.chrome, for http and https), the store (com.android.vending, for market:)
    /// and a camera (com.android.camera2, for image capture).
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        internal const string Browser = "com.android.chrome";
        internal const string Store = "com.android.vending";
        internal const string Camera = "com.android.camera2";

        internal PackageManager()
        {
        }

        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            string scheme = intent.Action == Intent.ActionView ? intent.Data?.Scheme : null;
            string package = scheme == "http" || scheme == "https" ? Browser : scheme == "market" && App.ActivityManagerService.StoreInstalled ? Store : intent.Action == Provider.MediaStore.ActionImageCapture ? Camera : null;
            List<ResolveInfo> found = new List<ResolveInfo>();
            if (package != null && (intent.Package == null || intent.Package == package))
            {
                found.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = package } });
            }
            return found;
        }

        public virtual ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            return QueryIntentActivities(intent, flags).FirstOrDefault();
        }

        /// <summary>The browser's custom tabs service answers its action.</summary>
        public virtual ResolveInfo ResolveService(Intent intent, PackageInfoFlags flags)
        {
            bool customTabs = intent.Action == "android.support.customtabs.action.CustomTabsService" && (intent.Package == null || intent.Package == Browser);
            return customTabs ? new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = Browser } } : null;
        }
    }
}
