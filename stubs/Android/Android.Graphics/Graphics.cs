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
        /// <summary>
        /// Decodes a JPEG, PNG or GIF image to a bitmap of its size (reduced by the sample size); with
        /// InJustDecodeBounds it only sets the size in the options and returns null. The descriptor's
        /// position is kept; null (size -1) when the file is no image.
        /// </summary>
        public static Bitmap DecodeFileDescriptor(FileDescriptor fd, Rect outPadding, Options opts)
        {
            long position = fd.Stream.Position;
            byte[] bytes = new byte[fd.Stream.Length];
            fd.Stream.Position = 0;
            fd.Stream.ReadExactly(bytes);
            fd.Stream.Position = position;
            int[] size = Size(bytes);
            int sample = System.Math.Max(opts?.InSampleSize ?? 1, 1);
            if (opts != null)
            {
                opts.OutWidth = size == null ? -1 : size[0] / sample;
                opts.OutHeight = size == null ? -1 : size[1] / sample;
            }
            return size == null || opts?.InJustDecodeBounds == true ? null : new Bitmap(System.Math.Max(size[0] / sample, 1), System.Math.Max(size[1] / sample, 1));
        }

        /// <summary>Width and height from the image's header (PNG IHDR, GIF screen, JPEG start of frame), or null.</summary>
        private static int[] Size(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return new[] { b[6] | b[7] << 8, b[8] | b[9] << 8 };
            }
            for (int i = 2; b.Length > 2 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                byte marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new[] { b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6] };
                }
            }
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
