using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Actions;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form
{
	/// <summary>
	/// Class implementation of a PrineVan Form model. Provides Android-specific presentation of the control.
	/// </summary>
    public class FormControl : BaseContainerControl, IFormContainerControl, ITriggerValidation, IUserInterfacePager
    {
        #region Private Variables

        /// <summary>
        /// Backing delegate for ValidationTriggered; it stays null until a handler subscribes, so
        /// it is checked before it is invoked.
        /// </summary>
        private EventHandler validationTriggered;

        #endregion // Private Variables


        #region Public Properties

        /// <summary>
        /// Gets a collection of any form actions.
        /// </summary>
        public ICollection<FormActionControl> FormActions { get; private set; }

        #endregion // Public Properties


        #region Protected Properties

        /// <summary>
        /// Gets a reference to the view flipper control that contains the sub-user interfaces.
        /// </summary>
        protected ViewFlipper ViewFlipper { get; private set; }

        /// <summary>
        /// Gets a reference to the linear tab layout control that contains the sub-user interface tabs.
        /// </summary>
        protected LinearLayout TabLayoutContainer { get; private set; }

        /// <summary>
        /// Gets a reference to the horizontal scroll view control of the sub-user interface tabs.
        /// </summary>
        protected HorizontalScrollView TabScrollView { get; private set; }

        /// <summary>
        /// Gets a reference to the image that is shown when the form needs to be validated again.
        /// </summary>
        protected ImageView RevalidatedImage { get; private set; }

        /// <summary>
        /// Gets the current index of the user interface child control.
        /// </summary>
        protected int CurrentUserInterfaceIndex { get; private set; }

        /// <summary>
        /// Gets a collection of the current tab elements in the container control.
        /// </summary>
        protected IList<TextView> Tabs { get; private set; }

        /// <summary>
        /// Gets a mapping of the tab names and the reference index.
        /// </summary>
        protected IDictionary<string, int> TabNameMapping { get; private set; }

        /// <summary>
        /// Gets a reference to the animation control for transitioning forwards.
        /// </summary>
        protected Animation ForwardInAnimation { get; private set; }

        /// <summary>
        /// Gets a reference to the animation control for transitioning forwards.
        /// </summary>
        protected Animation ForwardOutAnimation { get; private set; }

        /// <summary>
        /// Gets a reference to the animation control for transitioning backwards.
        /// </summary>
        protected Animation BackInAnimation { get; private set; }

        /// <summary>
        /// Gets a reference to the animation control for transitioning backwards.
        /// </summary>
        protected Animation BackOutAnimation { get; private set; }

        /// <summary>
        /// Gets a reference to the tab change broadcast receiver object.
        /// </summary>
        public TabChangeBroadcastReceiver TabChangeBroadcastReceiver { get; private set; }

        #endregion // Protected Properties


        #region Events

        /// <summary>
        /// Occurs when the revalidation image is tapped.
        /// </summary>
        public event EventHandler ValidationTriggered
        {
            add { validationTriggered += value; }
            remove { validationTriggered -= value; }
        }

        #endregion // Events


        #region Constructor

        /// <summary>
        /// Constructs a new <see cref="FormControl"/>.
        /// </summary>
        /// <param name="context">The <see cref="Android.Content.Context"/> to display the instance.</param>
        /// <param name="config">The configuration information containing display settings.</param>
        public FormControl(Context context, IContainer config) : base(context, config)
        {
            // The first page, index 0, starts as the current one; ShowUserInterface ignores
            // requests for the current index.
            CurrentUserInterfaceIndex = 0;
            Tabs = new List<TextView>();
            TabNameMapping = new Dictionary<string, int>();
            FormActions = new List<FormActionControl>();

            // Going forward, the new page slides in from the right and the old one leaves to the
            // left; going back uses the mirror pair.
            ForwardInAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.slide_in_right);
            ForwardOutAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.slide_out_left);

            BackInAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.slide_in_left);
            BackOutAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.slide_out_right);
        }

        #endregion // Constructor


        #region Overrides

        /// <summary>
        /// Creates the underlying Android user interface, to be called when the current activity is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            TabScrollView = new HorizontalScrollView(Context);
            TabScrollView.FillViewport = true;
            TabScrollView.HorizontalScrollBarEnabled = false;
            TabScrollView.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.base_theme_grey)));
            // Asks the parent views not to intercept touches on the tab strip, so horizontal
            // swipes on it stay with the strip.
            TabScrollView.RequestDisallowInterceptTouchEvent(true);

            TabLayoutContainer = new LinearLayout(Context);
            TabLayoutContainer.Orientation = Orientation.Horizontal;

            ViewFlipper = new ViewFlipper(Context);
            // Default transitions are the forward pair; ShowUserInterface replaces them on every
            // page change.
            ViewFlipper.InAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_in_right);
            ViewFlipper.OutAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_out_left);

            // The tab strip goes above the flipper because this control adds its views in that
            // order.
            AddView(TabScrollView, layoutParams);
            TabScrollView.AddView(TabLayoutContainer, layoutParams);

            // A relative layout is used so that the flag image can overlay the bottom-right corner
            // of the flipper.
            RelativeLayout relativeLayout = new RelativeLayout(Context);
            this.AddView(relativeLayout, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            relativeLayout.AddView(ViewFlipper, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent));

            // Must be after all view initializations.
            RevalidatedImage = new ImageView(Context);
            // The flag starts hidden; DisplayTrigger shows it only when the form is invalid.
            RevalidatedImage.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.flag));
            RevalidatedImage.SetPadding(0, 0, (int)Resources.GetDimension(Resource.Dimension.micro), (int)Resources.GetDimension(Resource.Dimension.micro));
            AndroidControlUtility.SetVisible(RevalidatedImage, false, collapseWhenHidden: true);
            // Tapping the flag raises ValidationTriggered so that subscribers can run validation
            // again.
            RevalidatedImage.Click += (a, b) =>
            {
                if (validationTriggered != null)
                {
                    validationTriggered(this, EventArgs.Empty);               
                }
            };

            RelativeLayout.LayoutParams revalidatedImageParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Pins the flag to the bottom-right corner, drawn above the flipper because it is
            // added after it.
            revalidatedImageParams.AddRule(LayoutRules.AlignParentBottom);
            revalidatedImageParams.AddRule(LayoutRules.AlignParentRight);
            relativeLayout.AddView(RevalidatedImage, revalidatedImageParams);

            // Register for the broadcast intense for form controls navigation, specifically the tabs.
            IntentFilter filter = new IntentFilter();
            // These action names must match the broadcasts sent and the cases in
            // TabChangeBroadcastReceiver.OnReceive.
            filter.AddAction("FormUserInterfaceChange");
            filter.AddAction("FormUserInterfaceShowNext");
            filter.AddAction("FormUserInterfaceShowPrevious");
            TabChangeBroadcastReceiver = new TabChangeBroadcastReceiver(this);
            // The receiver is registered on the context and kept in a public property.
            Context.RegisterReceiver(TabChangeBroadcastReceiver, filter);
        }

        /// <summary>
        /// Display the child view at the specified identifier
        /// </summary>
        /// <param name="name">The identifier of the child view</param>
        public void DisplayChildContainer(string name)
        {
            // Names with no tab are ignored.
            if (TabNameMapping.ContainsKey(name))
            {
                ShowUserInterface(TabNameMapping[name]);
            }
        }

        #endregion // Overrides

        #region Methods

        /// <summary>
        /// Adds a child view to the form control.
        /// </summary>
        /// <param name="child">An Android.Views.View reference to the control to add.</param>
        protected override void AddChildView(View child)
        {
            // Only UserInterfaceControl children become pages and tabs; other views are not added.
            if (child != null && child is UserInterfaceControl)
            {
                UserInterfaceControl userInterfaceControl = child as UserInterfaceControl;

                // The flipper child, the Tabs entry and the tab view are all added here, so a page
                // index, a Tabs index and a tab position always match.
                ViewFlipper.AddView(child);

                int marginBottom = (int)Resources.GetDimension(Resource.Dimension.margin_small);
                int marginLeft = (int)Resources.GetDimension(Resource.Dimension.margin_medium);
                int marginTop = (int)Resources.GetDimension(Resource.Dimension.tab_text_topbottom_padding);
                int marginRight = (int)Resources.GetDimension(Resource.Dimension.margin_medium);

                var textView = new TextView(Context);
                // A configured title is evaluated with a null context; otherwise the container
                // title is used.
                textView.Text = (userInterfaceControl.ContainerConfig.Title != null) ? userInterfaceControl.ContainerConfig.Title.Evaluate(null) : userInterfaceControl.ContainerTitle;
                textView.Gravity = GravityFlags.CenterHorizontal;
                // SetPadding takes left, top, right, bottom, so margin_small is the top padding
                // and the tab_text_topbottom_padding value is the bottom.
                textView.SetPadding(marginLeft, marginBottom, marginRight, marginTop);
                textView.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.text_small));
                // The tab whose position equals the current index gets the "unchecked" color, the
                // same color ShowUserInterface gives the selected tab.
                textView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, TabLayoutContainer.ChildCount == CurrentUserInterfaceIndex ? Resource.Color.tabtext_unchecked : Resource.Color.tabtext_checked)));

                AndroidControlUtility.AddClickableUserInterfaceFeedback(textView);

                Tabs.Add(textView);
                // The index is taken before the tab is added, so it equals the new tab's position.
                // A duplicate container name makes Dictionary.Add throw.
                TabNameMapping.Add(userInterfaceControl.ContainerName, TabLayoutContainer.ChildCount);

                textView.Click += Tab_Click;

                TabLayoutContainer.AddView(textView);
            }
        }

        protected override void OnChildControlAdded(IContainerControl child)
        {
            base.OnChildControlAdded(child);

            // Form actions are gathered here as child controls are added.
            if (child is FormActionControl)
            {
                FormActions.Add((FormActionControl)child);
            }
        }

        public override void OnAddingChildrenComplete(IContainer config)
        {
            // Hide the tab layout if tthere is only one sub-user interface.
            TabLayoutContainer.Visibility = TabLayoutContainer.ChildCount > 1 ? ViewStates.Visible : ViewStates.Gone;

            // Resize tabs so they fit in the layout view port, if they are not doing so already.
            DisplayMetrics displayMetrics = new DisplayMetrics();
            // Each tab gets an equal share of the screen width; for example, a 1080-pixel screen
            // with 3 tabs gives 360 pixels per tab.
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            int width = displayMetrics.WidthPixels;
            // The tab count is used as a divisor, so this assumes at least one page was added.
            int divideWidth = width / TabLayoutContainer.ChildCount;
            int highestWidthValue = 0;

            foreach (TextView textView in Tabs)
            {
                // Measure(0, 0) passes unspecified specs and yields each label's natural width.
                textView.Measure(0, 0);
                if (textView.MeasuredWidth > highestWidthValue)
                {
                    highestWidthValue = textView.MeasuredWidth;
                }
            }

            // Tabs are widened to an equal share only when even the widest label fits in one;
            // otherwise they keep their natural widths and the strip scrolls.
            if (highestWidthValue > 0 && highestWidthValue < divideWidth)
            {
                foreach (TextView textView in Tabs)
                {
                    textView.SetMinimumWidth(divideWidth);
                }
            }
        }

        /// <summary>
        /// The flag is shown when the form is invalid and hidden when it is valid.
        /// </summary>
        public void DisplayTrigger(bool isValid)
        {
            AndroidControlUtility.SetVisible(RevalidatedImage, !isValid, collapseWhenHidden: true);
        }

        /// <summary>
        /// ShowUserInterface ignores out-of-range indexes, so next on the last page and previous on
        /// the first do nothing.
        /// </summary>
        void IUserInterfacePager.ShowNextUserInterfacePage()
        {
            ShowUserInterface(CurrentUserInterfaceIndex + 1);
        }

        void IUserInterfacePager.ShowPreviousUserInterfacePage()
        {
            ShowUserInterface(CurrentUserInterfaceIndex - 1);
        }

        void IUserInterfacePager.ShowUserInterface(string identifier)
        {
            DisplayChildContainer(identifier);
        }

        /// <summary>
        /// Switches to the user interface at the specified index.
        /// </summary>
        /// <param name="index">Zero-indexed integer value of the user interface to display.</param>
        protected virtual void ShowUserInterface(int index)
        {
            // Requests for the current page or an index outside 0 to Tabs.Count - 1 return with no
            // change.
            if (index == CurrentUserInterfaceIndex || index >= Tabs.Count || index < 0)
            {
                return;
            }

            TextView tab = Tabs[index];

			// Reset the animations, since this can change when the back button is pressed.
			ViewFlipper.InAnimation = (index < CurrentUserInterfaceIndex) ? BackInAnimation : ForwardInAnimation;
			// Moving to a lower index uses the back slides and a higher index the forward slides;
			// this is set before DisplayedChild changes so the right pair plays.
			ViewFlipper.OutAnimation = (index < CurrentUserInterfaceIndex) ? BackOutAnimation : ForwardOutAnimation;

			// Update the state of the tab item (underline, color change, scroll position).
			foreach (TextView textView in Tabs)
            {
                // All tabs are reset to the "checked" color, then the selected tab gets the
                // "unchecked" color.
                textView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.tabtext_checked)));
            }

            tab.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.tabtext_unchecked)));

            // Adjust view pager
            ViewFlipper.DisplayedChild = index;
            // The index is stored after the animation direction is chosen, because the comparison
            // above reads the old value.
            CurrentUserInterfaceIndex = index;
            // Scrolls the strip so the selected tab's left edge is at the start of the view.
            TabScrollView.SmoothScrollTo(tab.Left, 0);
        }

        #endregion // Methods

        #region Control Events

        /// <summary>
        /// Handles the Click event of a tab.
        /// </summary>
        /// <param name="sender">An object reference to the instance that raised the event.</param>
        /// <param name="e">Contains information regarding the event.</param>
        private void Tab_Click(object sender, EventArgs e)
        {
            TextView textView = sender as TextView;
            if (textView != null)
            {
                // Clicks from views not in Tabs give an index of -1, which ShowUserInterface
                // ignores.
                ShowUserInterface(Tabs.IndexOf(textView));
            }
        }

        #endregion // Control Events
    }
}
