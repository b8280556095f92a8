// Stand-in for the Android framework: Android.Views.Animations (animations are visual only and do nothing).
using Android.Content;

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
    }

    public class AnimationUtils : Java.Lang.Object
    {
        /// <summary>Loads an animation resource; the host provides animations, none is loaded here.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            return null;
        }
    }
}
