// Stand-in for the Android framework: Android.Content.PM package manager and permission results.
using System.Collections.Generic;
using Android.Content;

namespace Android.Content.PM
{
    public enum Permission
    {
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

    /// <summary>Answers which installed apps handle an intent; no other app is installed until the host adds one.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return new List<ResolveInfo>();
        }

        public virtual ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            return null;
        }

        public virtual ResolveInfo ResolveService(Intent intent, PackageInfoFlags flags)
        {
            return null;
        }
    }
}
