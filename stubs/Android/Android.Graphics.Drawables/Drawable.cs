// Stand-in for the Android framework: Android.Graphics.Drawables (drawing is visual and does nothing).
namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>-1 when the drawable has no size of its own, as in Android.</summary>
        public virtual int IntrinsicHeight => -1;

        public virtual void Draw(Canvas canvas)
        {
        }

        public virtual void SetBounds(int left, int top, int right, int bottom)
        {
        }
    }

    /// <summary>A drawable made from a drawable resource or from a bitmap.</summary>
    internal sealed class StandInDrawable : Drawable
    {
        internal StandInDrawable(int resourceId, Bitmap bitmap)
        {
            ResourceId = resourceId;
            Bitmap = bitmap;
        }

        internal int ResourceId { get; }

        internal Bitmap Bitmap { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
