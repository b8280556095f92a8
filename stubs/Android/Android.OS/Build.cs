// Stand-in for the Android framework: Android.OS device facts, storage folders and file descriptors.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    /// <summary>Device facts; the stand-in reports an Android 9 (API 28) device.</summary>
    public class Build : Java.Lang.Object
    {
        public static string Model => "Stand-in device";

        public class VERSION : Java.Lang.Object
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;

            public static string Release => "9";
        }
    }

    public class Environment : Java.Lang.Object
    {
        /// <summary>Root of the shared storage; set by the host that provides the device's storage.</summary>
        internal static Java.IO.File ExternalStorageRoot;

        public static string DirectoryDownloads => "Download";

        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File ExternalStorageDirectory => ExternalStorageRoot;
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(Java.IO.FileDescriptor fileDescriptor)
        {
            FileDescriptor = fileDescriptor;
        }

        public virtual Java.IO.FileDescriptor FileDescriptor { get; }

        public virtual void Close()
        {
            FileDescriptor?.Stream?.Dispose();
        }
    }
}
