// Stand-in for the Android framework: Android.Media image metadata.
namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8
    }

    /// <summary>Reads the EXIF tags of an image file; the stand-in reads none, so every tag has its default.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        public ExifInterface(string filename)
        {
            Filename = filename;
        }

        internal string Filename { get; }

        public virtual int GetAttributeInt(string tag, int defaultValue)
        {
            return defaultValue;
        }
    }
}
