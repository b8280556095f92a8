// Stand-in for the Android framework: Android.Views input events, gestures, menus and the layout inflater.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum ShowAsAction
    {
        Always = 2
    }

    public abstract class InputEvent : Java.Lang.Object
    {
    }

    public class KeyEvent : InputEvent
    {
    }

    public sealed class MotionEvent : InputEvent
    {
        internal MotionEvent(float rawX)
        {
            RawX = rawX;
        }

        /// <summary>The horizontal position on the screen.</summary>
        public float RawX { get; }
    }

    /// <summary>Recognises gestures from touches and reports them to its listener.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Context context, IOnGestureListener listener)
        {
            Listener = listener;
        }

        internal IOnGestureListener Listener { get; }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }
        }
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(string title);
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        void SetShowAsAction(ShowAsAction actionEnum);
    }

    /// <summary>An options menu: the items in the order they were added.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem Add(string title)
        {
            MenuItem item = new MenuItem(0, title);
            Items.Add(item);
            return item;
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }

        internal string Title { get; }

        internal ShowAsAction ShowAsAction { get; private set; }

        public void SetShowAsAction(ShowAsAction actionEnum)
        {
            ShowAsAction = actionEnum;
        }
    }

    /// <summary>Builds view trees from layout resources for its context.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
        }

        /// <summary>Inflates the layout, attaching it to the root when one is given (as Android does).</summary>
        public virtual View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            return LayoutXml.Inflate(Context, resource, root, attachToRoot);
        }
    }
}
