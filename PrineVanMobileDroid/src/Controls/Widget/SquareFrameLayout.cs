/*
 * Lays out its children in a square whose side is the width it is given, whatever height its
 * parent offers.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using System;

namespace PrineVan.Mobile.Droid.Controls.Widget
{
    public class SquareFrameLayout : FrameLayout
    {
        public SquareFrameLayout(Context context) : base(context)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java instance.
        /// </summary>
        protected SquareFrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Because the width spec is also passed as the height spec, the measured height equals the
        /// width within the same spec limits.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            //We want them to be equal so the get passed in width for both.
            base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
        }
    }
}
