/*
 * A non-interactive summary panel. It consumes every touch itself so its children never receive
 * one, and it marks each added child as not clickable. As an IPaddingProvider, it passes its
 * padding to each child container that gets it as a parent.
 */
using Android.Content;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form
{
    public class SummaryControl : BaseContainerControl, IPaddingProvider
    {
        protected LinearLayout InnerContainer { get; private set; }

        public SummaryControl(Context context, IContainer config) : base(context, config)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // The panel matches its parent's width and wraps its content vertically, with top and
            // bottom padding taken from dimension resources.
            LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            Background = ContextCompat.GetDrawable(Context, Resource.Drawable.touchable);
            var paddingTop = (int)Resources.GetDimension(Resource.Dimension.form_element_panel_padding);
            var paddingBottom = (int)Resources.GetDimension(Resource.Dimension.form_item_padding);
            SetPadding(0, paddingTop, 0, paddingBottom);
            Clickable = false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return true;
        }

        /// <summary>
        /// Returning true here routes every gesture to this control's OnTouchEvent, which also
        /// returns true, so touches never reach the children.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return true;
        }

        protected override void AddChildView(View child)
        {
            base.AddChildView(child);

            // Cleared after adding, so no child keeps its own clickable state inside the summary.
            child.Clickable = false;
        }

        /// <summary>
        /// Two of the four padding values are fixed at zero and the other two are left null.
        /// </summary>
        SimplePadding IPaddingProvider.GetPadding()
        {
            return new SimplePadding(0, null, 0, null);
        }
    }
}
