// Stand-in for the Android framework: Android.OS handler and looper of the main thread.
namespace Android.OS
{
    /// <summary>A thread's message loop; the stand-in has the main thread's alone.</summary>
    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Posts actions to its looper's thread, the main thread.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
        }

        public virtual bool Post(System.Action action)
        {
            MainThread.Post(action);
            return true;
        }
    }
}
