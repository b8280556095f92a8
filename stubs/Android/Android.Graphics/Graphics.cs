// Stand-in for the Android framework: Android.Graphics colours, bitmaps and drawing (drawing is visual and does nothing).
using Java.IO;

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Italic = 2
    }

    /// <summary>An ARGB colour.</summary>
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }
    }

    public class Typeface : Java.Lang.Object
    {
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }

        public int[] DrawableState { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public int Top { get; set; }
    }

    /// <summary>A transformation; the stand-in tracks the rotation only.</summary>
    public class Matrix : Java.Lang.Object
    {
        internal float Rotation;

        public virtual bool PreRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public virtual void Restore()
        {
        }

        public virtual void Rotate(float degrees)
        {
        }

        public virtual int Save()
        {
            return 0;
        }

        public virtual void Translate(float dx, float dy)
        {
        }
    }

    /// <summary>An image; the stand-in keeps its size only.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Height { get; }

        public int Width { get; }

        /// <summary>The region of the source, transformed by the matrix: a quarter turn swaps width and height.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            bool quarterTurn = m != null && System.Math.Abs(m.Rotation % 180) == 90;
            return quarterTurn ? new Bitmap(height, width) : new Bitmap(width, height);
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>Decodes an image; decoding is left to the host, so nothing is decoded here.</summary>
        public static Bitmap DecodeFileDescriptor(FileDescriptor fd, Rect outPadding, Options opts)
        {
            return null;
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutHeight { get; set; }

            public int OutWidth { get; set; }
        }
    }
}
