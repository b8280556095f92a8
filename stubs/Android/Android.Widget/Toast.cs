// Stand-in for the Android framework: Android.Widget toasts, kept in the order they were shown.
using System.Collections.Generic;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        internal static readonly List<Toast> Shown = new List<Toast>();

        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        internal string Text { get; }

        internal ToastLength Duration { get; }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.Resources.GetText(resId), duration);
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        /// <summary>
        /// This only records the toast, in order; unlike Android, nothing appears on screen.
        /// </summary>
        public virtual void Show()
        {
            lock (Shown)
            {
                Shown.Add(this);
            }
        }
    }
}
