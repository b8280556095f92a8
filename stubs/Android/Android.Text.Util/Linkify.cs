// Stand-in for the Android framework: Android.Text.Util links in text (links are visual; none are made).
using System;

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1
    }

    public class Linkify : Java.Lang.Object
    {
        /// <summary>Makes the matching parts of the text into links; returns whether any was made.</summary>
        public static bool AddLinks(ISpannable text, MatchOptions mask)
        {
            return false;
        }
    }
}
