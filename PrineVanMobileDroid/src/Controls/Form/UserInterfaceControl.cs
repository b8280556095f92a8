using Android.OS;
using Android.Views;
using Android.Widget;

using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Core.UI.Container;

using PrineVan.Platform.Configuration.Forms;


namespace PrineVan.Mobile.Droid.Controls.Form
{
	/// <summary>
	/// Basic container class that displays and associates child controls.
	/// </summary>
    public class UserInterfaceControl : BaseContainerControl, IRootNamingContainer, IFullHeightContainerControl
    {

        #region Protected Properties

        /// <summary>
        /// Gets a reference to the scroll view container.
        /// </summary>
        protected ScrollView UserInterfaceScrollView { get; private set; }

        /// <summary>
        /// Gets a reference to the vertical linear container that houses the actual user interface elements.
        /// </summary>
        protected LinearLayout UserInterfaceChildLayout { get; private set; }

        #endregion // Protected Properties


        #region Constructor

        /// <summary>
        /// Constructs a new <see cref="UserInterfaceControl"/>.
        /// </summary>
        /// <param name="context">The <see cref="Android.Content.Context"/> to display the instance.</param>
        /// <param name="config">The configuration information containing display settings.</param>
        public UserInterfaceControl(Android.Content.Context context, IContainer config) : base(context, config) 
		{
		}
		
		#endregion // Constructor


        #region Overrides

        /// <summary>
        /// Returning false keeps this page from borrowing its parent's title when its own
        /// configuration gives none.
        /// </summary>
        protected override bool UseParentTitleWhenNoTitle
        {
            get { return false; }
        }

        /// <summary>
        /// Creates the underlying Android user interface, to be called when the current activity is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Both the scroll view and its inner layout fill the parent, so the page takes the
            // full height of its slot.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            UserInterfaceScrollView = new ScrollView(Context);
            // FillViewport stretches the child layout to the viewport height even when the content
            // is shorter.
            UserInterfaceScrollView.FillViewport = true;

            UserInterfaceChildLayout = new LinearLayout(Context);
            UserInterfaceChildLayout.Orientation = Orientation.Vertical;

            UserInterfaceScrollView.AddView(UserInterfaceChildLayout, layoutParams);

            AddView(UserInterfaceScrollView, layoutParams);
        }

        #endregion // Overrides


        #region Methods

        /// <summary>
        /// Adds a child view to the linear layout container.
        /// </summary>
        /// <param name="child">An Android.Views.View reference to the child view to add.</param>
        protected override void AddChildView(View child)
        {
            // A full-height child cannot sit inside a scroll view, so the scroll view is hidden
            // and the child is added straight to this control at full size.
            if (child is IFullHeightContainerControl)
            {
                AndroidControlUtility.SetVisible(UserInterfaceScrollView, false, collapseWhenHidden: true);

                var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                AddView(child, layoutParams);
            }
            else
            {
                // Other children stack vertically inside the scrolling layout, in the order they
                // are added.
                UserInterfaceChildLayout.AddView(child);
            }
        }

        #endregion // Methods


        #region INamingContainer Implementation

        /// <summary>
        /// The root title is the container title of this page.
        /// </summary>
        public string RootTitle { get { return ContainerTitle; } }

        #endregion
    }
}
