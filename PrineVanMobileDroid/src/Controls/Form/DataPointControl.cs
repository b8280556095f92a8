/*
 * Wraps one form data point's child controls in a bordered inner container and shows validation
 * state by swapping backgrounds. OnAddingChildrenComplete builds the whole layout once all
 * children are known: it picks horizontal or vertical orientation, creates the title label only in
 * vertical mode, and places every child in the inner container. ApplyConfiguration,
 * SetAsHorizontal and ShowValidation then restyle that label and container. ShowValidation and
 * SetAsHorizontal dereference InnerContainer, so they need OnAddingChildrenComplete to have run
 * first. The horizontal flag set by SetAsHorizontal decides which error or normal drawable
 * ShowValidation uses.
 */
using System;
using System.Linq;

using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration;


namespace PrineVan.Mobile.Droid.Controls.Form
{
	/// <summary>
	/// A container class for displaying form DataPoints.
	/// </summary>
	public class DataPointControl : BaseContainerControl, IShowValidation, ICanBeHorizontal, IResponderContainer, INamingContainer
    {
        #region Protected Properties

        /// <summary>
        /// Gets a reference to the text view container that displays
        /// the title of the data point, child controls, and error information.
        /// </summary>
        protected TextView Label { get; private set; }

        /// <summary>
        /// Gets a reference to the internal container that aggregates any 
        /// displayed child controls, error information, etc.
        /// </summary>
        protected LinearLayout InnerContainer { get; private set; }

        #endregion // Protected Properties

        #region Constructor

        /// <summary>
        /// Constructs a new <see cref="DataPointControl"/>.
        /// </summary>
        /// <param name="context">The <see cref="Android.Content.Context"/> to display the instance.</param>
        /// <param name="config">The configuration information containing display settings.</param>
        public DataPointControl(Android.Content.Context context, IContainer config) : base(context, config) 
		{
		}

		#endregion // Constructor

		
        #region Overrides

        public override void ApplyConfiguration(IConfigurationContext configContext)
        {
            base.ApplyConfiguration(configContext);

            // Label exists only after the vertical branch of OnAddingChildrenComplete has run, so
            // in horizontal layout, or before that point, no title is shown.
            if (Label != null)
            {
                Label.Text = ContainerTitle;
            }
        }

        /// <summary>
        /// Creates the underlying Android user interface, to be called when the current activity is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        /// <summary>
        /// Adds a child control to the <see cref="DataPointControl"/>.
        /// </summary>
        /// <param name="child">An Android.Views.View reference to the child view added.</param>
        protected override void AddChildView(View child)
        {
        }

        /// <summary>
        /// Children are not placed as they arrive, because AddChildView is empty; they are laid out
        /// here in a single pass over ChildContainerControls.
        /// </summary>
        public override void OnAddingChildrenComplete(IContainer config)
        {
            base.OnAddingChildrenComplete(config);

            LinearLayout.LayoutParams layoutParams = null;

            InnerContainer = new LinearLayout(Context);
            InnerContainer.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background);

            // Horizontal mode needs at least two children that implement ICanBeHorizontal. For
            // example, two such children each get weight 1f and split the width equally, while a
            // single one gives a vertical stack with a title label above it.
            if (ChildContainerControls.Count(c => c is ICanBeHorizontal) > 1)
            {
                InnerContainer.Orientation = Orientation.Horizontal;
                layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1f);
            }
            else
            {
                InnerContainer.Orientation = Orientation.Vertical;
                layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                // The label uses small margins on the left, top and right and the larger list
                // padding below.
                int topbottomMargin = (int)Resources.GetDimension(Resource.Dimension.margin_small);
                int bottomMargin = (int)Resources.GetDimension(Resource.Dimension.list_padding);
                int leftMargin = (int)Resources.GetDimension(Resource.Dimension.margin_small);
                int rightMargin = (int)Resources.GetDimension(Resource.Dimension.margin_small);

                Label = new TextView(Context);                    
                Label.SetPadding(leftMargin, topbottomMargin, rightMargin, bottomMargin);
                Label.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.base_theme_light_grey)));
                Label.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.button_text_small));
                // Tapping the title moves focus to the first focusable control found beneath this
                // data point.
                Label.Click += (a, b) => 
                {
                    this.FocusChildControl(this);
                };

                InnerContainer.AddView(Label);
            }

            // Add the children
            foreach (var child in ChildContainerControls.Select(c => c as View))
            {
                // Children are switched to their compact horizontal form only when this container
                // is horizontal and the child supports it.
                if (InnerContainer.Orientation == Orientation.Horizontal && child is ICanBeHorizontal)
                {
                    ((ICanBeHorizontal)child).SetAsHorizontal();
                }
                InnerContainer.AddView(child, layoutParams);
            }

            // Padding is zeroed so the background drawables sit flush against the edges.
            InnerContainer.SetPadding(0, 0, 0, 0);

            this.SetPadding(0, 0, 0, 0);
            this.AddView(InnerContainer, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        #endregion // Overrides

        #region Methods

        /// <summary>
        /// Searches level by level: it first focuses the first direct child that implements
        /// IFocusableControl, and only if none exists does it recurse into each child in order. For
        /// children A (not focusable, with a focusable child) and B (focusable), B gets focus. It
        /// returns false when nothing focusable is found or the control has no child list.
        /// </summary>
        protected bool FocusChildControl(IContainerControl control)
        {
            if (control.ChildContainerControls == null)
            {
                return false;
            }

            bool handled = false;
            foreach (var c in control.ChildContainerControls)
            {
                if (c is IFocusableControl)
                {
                    ((IFocusableControl)c).RequestFocus();
                    return true;
                }
            }

            if (!handled)
            {
                foreach (var c in control.ChildContainerControls)
                {
                    handled = this.FocusChildControl(c);
                    if (handled)
                    {
                        return true;
                    }
                }
            }

            return handled;
        }

        #endregion // Methods

        /// <summary>
        /// True gives the error colour and error drawable, false gives the border colour and the
        /// normal drawable. The horizontal or vertical drawable variant follows the flag set by
        /// SetAsHorizontal.
        /// </summary>
        public void ShowValidation(bool showValidation)
        {
            if (showValidation)
            {
                this.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.base_theme_error)));
                InnerContainer.Background = horizontal ? ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background_error_horizontal) 
                                                       : ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background_error);
            }
            else
            {
                this.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.base_theme_border)));
                InnerContainer.Background = horizontal ? ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background_horizontal) 
                                                       : ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background);
            }

            // A background drawable can bring its own padding, so padding is reset after every
            // swap to keep the layout stable.
            this.SetPadding(0, 0, 0, 0);
            InnerContainer.SetPadding(0, 0, 0, 0);
        }

        public System.Collections.Generic.IEnumerable<string> GetContainerTitle()
        {
            return new[] { ContainerTitle };
        }

        /// <summary>
        /// Set only by SetAsHorizontal and never cleared. ShowValidation reads it to pick the
        /// drawable variant.
        /// </summary>
        private bool horizontal;
        public void SetAsHorizontal()
        {
            horizontal = true;
            if (Label != null)
            {
                // A horizontal title is kept to one line and truncated with an ellipsis at the
                // end, so it does not wrap and push siblings.
                Label.SetMaxLines(1);
                Label.SetHorizontallyScrolling(true);
                Label.Ellipsize = TextUtils.TruncateAt.End;
            }
            InnerContainer.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.inspection_background_horizontal);
        }
    }
}
