// Stand-in for the Android framework: Android.Util logging, metrics and attribute sets.
using System.Diagnostics;
using Android.Runtime;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0
    }

    public enum DisplayMetricsDensity
    {
    }

    public enum LogPriority
    {
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6
    }

    public interface IAttributeSet : IJavaObject
    {
    }

    /// <summary>The size and density of the screen.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetricsDensity DensityDpi { get; set; }

        public int HeightPixels { get; set; }

        public int WidthPixels { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }
    }

    public sealed class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
    }

    /// <summary>The system log; lines go to the trace listeners as "level/tag: message".</summary>
    public static class Log
    {
        /// <summary>As Android's default: Info and above are logged.</summary>
        public static bool IsLoggable(string tag, LogPriority level)
        {
            return level >= LogPriority.Info;
        }

        public static int Debug(string tag, string msg)
        {
            return Write("D", tag, msg);
        }

        public static int Error(string tag, string msg)
        {
            return Write("E", tag, msg);
        }

        public static int Info(string tag, string msg)
        {
            return Write("I", tag, msg);
        }

        public static int Warn(string tag, string msg)
        {
            return Write("W", tag, msg);
        }

        private static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Trace.WriteLine(line);
            return line.Length;
        }
    }
}
