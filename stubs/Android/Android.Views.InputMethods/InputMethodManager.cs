// Stand-in for the Android framework: Android.Views.InputMethods soft keyboard.
using System;
using Android.OS;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    public enum ImeAction
    {
        Send = 4,
        Next = 5,
        Done = 6
    }

    [Flags]
    public enum ShowFlags
    {
        Forced = 2
    }

    /// <summary>The soft keyboard; it only remembers whether it is shown.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal bool KeyboardShown;

        internal InputMethodManager()
        {
        }

        public virtual bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            return HideSoftInputFromWindow(windowToken, (int)flags);
        }

        public virtual bool HideSoftInputFromWindow(IBinder windowToken, int flags)
        {
            // The token and flags are ignored and true is always returned, whereas Android returns
            // false when the token is not the served window's.
            KeyboardShown = false;
            return true;
        }

        public virtual bool ShowSoftInput(View view, ShowFlags flags)
        {
            return ShowSoftInput(view, (int)flags);
        }

        public virtual bool ShowSoftInput(View view, int flags)
        {
            KeyboardShown = true;
            return true;
        }

        public virtual void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            KeyboardShown = !KeyboardShown;
        }
    }
}
