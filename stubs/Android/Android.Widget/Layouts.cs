// Stand-in for the Android framework: Android.Widget layouts, image and progress views.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum LayoutRules
    {
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterVertical = 15
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// This ignores the handle and the ownership and passes no context, where Xamarin.Android
        /// wraps the existing Java object.
        /// </summary>
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }
    }

    /// <summary>Lays its children out in a row or a column.</summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public virtual Orientation Orientation { get; set; }

        /// <summary>
        /// Empty here, as is SetHorizontalGravity, where in Android they set where the children sit
        /// in the layout.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
        }

        public virtual void SetHorizontalGravity(GravityFlags horizontalGravity)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
        {
            return new LayoutParams(width, height);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
        {
            return new LayoutParams(width, height);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// This stub drops the rule, where Android keeps it and positions the child by it.
            /// </summary>
            public virtual void AddRule(LayoutRules verb)
            {
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public virtual bool FillViewport { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public virtual bool FillViewport { get; set; }

        public virtual bool HorizontalScrollBarEnabled { get; set; }

        /// <summary>
        /// Empty in this stub, where Android scrolls smoothly to the given position.
        /// </summary>
        public virtual void SmoothScrollTo(int x, int y)
        {
        }
    }

    /// <summary>Shows one child at a time; the others are gone.</summary>
    public class ViewAnimator : FrameLayout
    {
        private int displayedChild;

        public ViewAnimator(Context context) : base(context)
        {
        }

        /// <summary>The index of the child shown; out-of-range values wrap around, as in Android.</summary>
        public virtual int DisplayedChild
        {
            get { return displayedChild; }
            set
            {
                displayedChild = value >= ChildCount ? 0 : value < 0 ? Math.Max(ChildCount - 1, 0) : value;
                for (int i = 0; i < ChildCount; i++)
                {
                    GetChildAt(i).Visibility = i == displayedChild ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Both animations are only stored here, and changing DisplayedChild shows and hides
        /// children at once, where Android plays them.
        /// </summary>
        public virtual Animation InAnimation { get; set; }

        public virtual Animation OutAnimation { get; set; }

        /// <summary>Adds the child; only the first child shows until another is displayed, as in Android.</summary>
        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    public class ViewFlipper : ViewAnimator
    {
        public ViewFlipper(Context context) : base(context)
        {
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
        }
    }

    /// <summary>Shows a drawable; a resource id or a bitmap becomes its drawable.</summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public virtual Drawable Drawable { get; private set; }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new StandInDrawable(0, bm);
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        /// <summary>Shows the drawable resource; 0 clears the image.</summary>
        public virtual void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : new StandInDrawable(resId, null);
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }
}
