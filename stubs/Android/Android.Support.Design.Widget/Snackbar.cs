// Stand-in for the Android framework: Android.Support.Design.Widget snackbars, kept in the order they were shown.
using System;
using System.Collections.Generic;
using Android.Views;

namespace Android.Support.Design.Widget
{
    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;

        internal static readonly List<Snackbar> Shown = new List<Snackbar>();

        private Snackbar(View view, string text, int duration)
        {
            View = view;
            Text = text;
            Duration = duration;
        }

        internal View View { get; }

        internal string Text { get; }

        internal int Duration { get; }

        internal int ActionTextId { get; private set; }

        internal Action<View> Action { get; private set; }

        public static Snackbar Make(View view, string text, int duration)
        {
            return new Snackbar(view, text, duration);
        }

        public Snackbar SetAction(int resId, Action<View> clickHandler)
        {
            ActionTextId = resId;
            Action = clickHandler;
            return this;
        }

        public void Show()
        {
            lock (Shown)
            {
                // Nothing is drawn and no timeout runs: Show only records the snackbar in Shown.
                Shown.Add(this);
            }
        }
    }
}
