// Stand-in for the Android framework: Android.Views windows, window manager and display.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    [Flags]
    public enum SoftInput
    {
        AdjustPan = 32
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2
    }

    /// <summary>The top-level window of an activity or dialog: its decor view holds the content.</summary>
    public class Window : Java.Lang.Object
    {
        private readonly Context context;
        private FrameLayout decorView;
        private WindowManagerLayoutParams attributes = new WindowManagerLayoutParams();

        internal Window(Context context)
        {
            this.context = context;
        }

        public virtual WindowManagerLayoutParams Attributes
        {
            get { return attributes; }
            // The setter replaces the object, whereas Android's setter copies the values into its
            // own attributes.
            set { attributes = value; }
        }

        public virtual View DecorView => decorView ?? (decorView = new FrameLayout(context));

        public virtual void AddFlags(WindowManagerFlags flags)
        {
            attributes.Flags |= flags;
        }

        public virtual void SetBackgroundDrawableResource(int resId)
        {
        }

        public virtual void SetStatusBarColor(Color color)
        {
        }

        /// <summary>Makes the view the window's only content.</summary>
        internal void SetContentView(View view)
        {
            FrameLayout decor = (FrameLayout)DecorView;
            decor.RemoveAllViews();
            if (view != null)
            {
                // The view goes straight into the decor here, while Android nests it in a content
                // frame inside the decor.
                decor.AddView(view);
            }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public float DimAmount { get; set; } = 1f;

        internal WindowManagerFlags Flags { get; set; }

        /// <summary>Copies the other parameters' values into this one; returns a non-zero mask when something changed.</summary>
        public virtual int CopyFrom(WindowManagerLayoutParams o)
        {
            bool changed = Width != o.Width || Height != o.Height || DimAmount != o.DimAmount || Flags != o.Flags;
            Width = o.Width;
            Height = o.Height;
            DimAmount = o.DimAmount;
            Flags = o.Flags;
            // Any change gives 1 here, while Android sets a separate bit for each kind of field
            // changed.
            return changed ? 1 : 0;
        }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    /// <summary>The device's screen; its metrics are set by the host.</summary>
    public class Display : Java.Lang.Object
    {
        internal readonly DisplayMetrics Metrics = new DisplayMetrics();

        internal Display()
        {
        }

        public virtual void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.DensityDpi = Metrics.DensityDpi;
            outMetrics.HeightPixels = Metrics.HeightPixels;
            outMetrics.WidthPixels = Metrics.WidthPixels;
            outMetrics.Xdpi = Metrics.Xdpi;
            outMetrics.Ydpi = Metrics.Ydpi;
        }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}
