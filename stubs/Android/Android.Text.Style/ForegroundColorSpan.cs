// Stand-in for the Android framework: Android.Text.Style spans.
namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(int color)
        {
            ForegroundColor = color;
        }

        internal int ForegroundColor { get; }
    }
}
