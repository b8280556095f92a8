// Stand-in for the Android framework: Android.Views view base class and its enums.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0
    }

    [Flags]
    public enum StatusBarVisibility
    {
    }

    /// <summary>A context with its own theme; activities derive from it.</summary>
    public class ContextThemeWrapper : ContextWrapper
    {
    }

    /// <summary>
    /// A plain view object: it keeps its id, state, padding, layout parameters and measured size, and
    /// raises its events when the host performs clicks, touches and focus changes on it.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private IOnClickListener clickListener;
        private EventHandler<LongClickEventArgs> longClick;
        private ViewTreeObserver viewTreeObserver;
        private int paddingLeft;
        private int paddingRight;
        private int minimumWidth;
        private int minimumHeight;
        private bool focused;

        /// <summary>The group this view was added to, or null.</summary>
        internal ViewGroup ParentView;

        /// <summary>The top and bottom padding set by SetPadding.</summary>
        internal int PaddingTopValue;
        internal int PaddingBottomValue;

        /// <summary>The position set by SetX and SetY.</summary>
        internal float X;
        internal float Y;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        public event EventHandler Click;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>As Android's SetOnLongClickListener, a handler makes the view long-clickable.</summary>
        public event EventHandler<LongClickEventArgs> LongClick
        {
            add
            {
                longClick += value;
                LongClickable = true;
            }
            remove
            {
                longClick -= value;
            }
        }

        public event EventHandler<TouchEventArgs> Touch;

        public virtual Drawable Background { get; set; }

        /// <summary>The stand-in lays nothing out: a view's position and size are 0.</summary>
        public int Bottom => 0;

        public virtual bool Clickable { get; set; }

        public Context Context { get; }

        public virtual float Elevation { get; set; }

        public virtual bool Focusable { get; set; }

        public int Height => 0;

        /// <summary>The id FindViewById looks for; set from the layout's android:id.</summary>
        public virtual int Id { get; set; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Left => 0;

        public virtual bool LongClickable { get; set; }

        public int MeasuredHeight { get; private set; }

        public int MeasuredWidth { get; private set; }

        public virtual int PaddingLeft => paddingLeft;

        public virtual int PaddingRight => paddingRight;

        public virtual Resources Resources => Context?.Resources;

        public virtual bool Selected { get; set; }

        public virtual StatusBarVisibility SystemUiVisibility { get; set; }

        public virtual ViewTreeObserver ViewTreeObserver => viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver());

        public virtual ViewStates Visibility { get; set; }

        public int Width => 0;

        public virtual IBinder WindowToken => null;

        public virtual void ClearFocus()
        {
            if (focused)
            {
                if (Context is Activity activity && activity.FocusedView == this)
                {
                    activity.FocusedView = null;
                }
                SetFocused(false);
            }
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Find(id);
        }

        public int[] GetDrawableState()
        {
            return new int[0];
        }

        public virtual void GetLocationOnScreen(int[] location)
        {
        }

        public virtual void GetWindowVisibleDisplayFrame(Rect outRect)
        {
        }

        public virtual void Invalidate()
        {
        }

        /// <summary>Measures the view by asking OnMeasure, as Android does.</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        /// <summary>Queues the action for the UI thread.</summary>
        public virtual bool Post(Action action)
        {
            MainThread.Post(action);
            return true;
        }

        /// <summary>Gives this view the focus of its activity; the view that had it loses it.</summary>
        public bool RequestFocus()
        {
            Activity activity = Context as Activity;
            if (activity != null && activity.FocusedView != this)
            {
                activity.FocusedView?.ClearFocus();
                activity.FocusedView = this;
            }
            if (!focused)
            {
                SetFocused(true);
            }
            return true;
        }

        public virtual void RequestLayout()
        {
        }

        public virtual void SetBackgroundColor(Color color)
        {
        }

        public virtual void SetBackgroundResource(int resid)
        {
        }

        public virtual void SetMinimumHeight(int minHeight)
        {
            minimumHeight = minHeight;
        }

        public virtual void SetMinimumWidth(int minWidth)
        {
            minimumWidth = minWidth;
        }

        public virtual void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
        }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            paddingLeft = left;
            PaddingTopValue = top;
            paddingRight = right;
            PaddingBottomValue = bottom;
        }

        public virtual void SetX(float x)
        {
            X = x;
        }

        public virtual void SetY(float y)
        {
            Y = y;
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected internal virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>Android's default: the spec's size, or the minimum size when the spec is unspecified.</summary>
        protected internal virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(DefaultSize(minimumWidth, widthMeasureSpec), DefaultSize(minimumHeight, heightMeasureSpec));
        }

        /// <summary>This view when it has the id, else the first match among its children.</summary>
        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>Performs a click: raises Click and calls the click listener; true when one of them handled it.</summary>
        internal virtual bool PerformClick()
        {
            EventHandler click = Click;
            click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return click != null || clickListener != null;
        }

        internal bool PerformLongClick()
        {
            EventHandler<LongClickEventArgs> handler = longClick;
            LongClickEventArgs args = new LongClickEventArgs(true);
            handler?.Invoke(this, args);
            return handler != null && args.Handled;
        }

        /// <summary>Hands a touch to the Touch handlers, then to OnTouchEvent when none handled it.</summary>
        internal bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                TouchEventArgs args = new TouchEventArgs(true);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        private void SetFocused(bool hasFocus)
        {
            focused = hasFocus;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
        }

        private static int DefaultSize(int size, int measureSpec)
        {
            return (measureSpec & unchecked((int)0xC0000000)) == 0 ? size : measureSpec & 0x3FFFFFFF;
        }

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & 0x3FFFFFFF) | (int)mode;
            }
        }
    }

    /// <summary>Global events of a view tree; the host raises GlobalLayout after a layout pass.</summary>
    public class ViewTreeObserver : Java.Lang.Object
    {
        internal ViewTreeObserver()
        {
        }

        /// <summary>The stand-in runs no layout pass, so this never fires.</summary>
        public event EventHandler GlobalLayout { add { } remove { } }
    }
}
