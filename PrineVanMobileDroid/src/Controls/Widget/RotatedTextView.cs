/*
 * Draws text turned 90 degrees counter-clockwise, reading from bottom to top. Measuring swaps the
 * width and height specs and results, and drawing rotates the canvas before painting the text
 * layout.
 */
using Android.Graphics;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Text;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;

namespace PrineVan.Mobile.Droid.Controls.Widget
{
    public class RotatedTextView : TextView
    {
        public RotatedTextView(Context context) : base(context)
        {
        }

        public RotatedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RotatedTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The base measures with height and width swapped, then the measured size is swapped back,
        /// so the text runs along the view's height.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(heightMeasureSpec, widthMeasureSpec);

            SetMeasuredDimension(MeasuredHeight, MeasuredWidth);
        }

        /// <summary>
        /// base.OnDraw is not called, so the paint's color and drawable state are set here by hand
        /// before drawing the layout.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            TextPaint textPaint = Paint;
            textPaint.DrawableState = GetDrawableState();
            textPaint.Color = new Color(CurrentTextColor);

            canvas.Save();

            // Moves the origin to the bottom-left corner. Rotating -90 then makes the text run
            // upward from there.
            canvas.Translate(0, Height);
            canvas.Rotate(-90);

            // Applies the text padding in the rotated frame, so the padding is turned along with
            // the text.
            canvas.Translate(CompoundPaddingLeft, ExtendedPaddingTop);
            Layout.Draw(canvas);
            canvas.Restore();
        }
        
    }
}
