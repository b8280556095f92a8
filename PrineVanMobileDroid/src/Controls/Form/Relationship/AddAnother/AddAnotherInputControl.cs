namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.AddAnother
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.Support.V4.Content;
    using Android.Support.V4.Graphics.Drawable;
    using Android.Views;
    using Android.Widget;
    using static Application.AndroidApplication;
    using Mobile.Core.Storage.Orm.Entity;
    using Mobile.Core.UI.Container;
    using Mobile.Core.UI.Controller;
    
    /// <summary>
    /// Provides a single, complete input to the AddAnother control, usually grouped with one or two other inputs.
    /// 
    /// Android-specific Add Another controls should extend this control.
    /// </summary>
    public class AddAnotherInputControl : LinearLayout
    {
        /// <summary>
        /// One input row inside an AddAnother group. Its first child is wrapped with a remove
        /// button overlaid in the top right corner.
        /// </summary>
        private bool canRemove;
        private IList<IContainerControl> containerControls;
        private EventHandler inputRemoved;
        private ImageView removeButton;

        /// <summary>
        /// Raised when the removal (discard) button is tapped by the user. This causes the desired animation
        /// and removal, via the controller.
        /// </summary>
        public event EventHandler InputRemoved
        {
            add { inputRemoved += value; }
            remove { inputRemoved -= value; }
        }

        /// <summary>
        /// Provides access to the list of child control containers.
        /// </summary>
        public IEnumerable<IContainerControl> ContainerControls { get { return containerControls; } }

        /// <summary>
        /// Provides access to the underlying controller.
        /// </summary>
        public RelationshipController Controller { get; private set; }

        /// <summary>
        /// Toggles the visibility of the removal button for this instance.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                return canRemove;
            }
            set
            {
                canRemove = value;
                // The remove button is created only when the first child is added; until then
                // the value is stored and applied when the button is created.
                if (this.removeButton != null)
                {
                    this.removeButton.SetVisible(this.canRemove, true);
                }
            }
        }

        /// <summary>
        /// Returns true if the encapsulated entity in the controller believes itself to be active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // A pending edit of the active flag takes priority over the stored value.
                return this.Controller.Entity.EditActive == null ? this.Controller.Entity.Active : (bool)this.Controller.Entity.EditActive;
            }
        }

        /// <summary>
        /// Provides access to the parent container of this instance.
        /// </summary>
        public IContainerControl ParentContainer { get; set; }
        
        /// <summary>
        /// Designated constructor, sets the current controller binding for the instance.
        /// </summary>
        /// <param name="context">The application context from which the instance will launch.</param>
        /// <param name="controller">Specifies the data-bound controller instance for the control.</param>
        public AddAnotherInputControl(Context context, RelationshipController controller)
            : base(context)
        {
            this.Controller = controller;
            this.Orientation = Orientation.Vertical;
            this.containerControls = new List<IContainerControl>();
            // Stored without touching the button, which does not exist yet.
            this.canRemove = true;
        }

        /// <summary>
        /// Adds a given IContainerControl to the inner control layout. This method should be overridden
        /// if there is any additional work to perform before calling base.AddChildView(child), but after
        /// determining the child is actually added properly.
        /// </summary>
        /// <param name="child">The control to add into this control's layout.</param>
        public virtual void AddChildView(IContainerControl child)
        {
            // Children that are not Android Views are silently ignored and are not tracked in
            // ContainerControls.
            if (!(child is View))
            {
                return;
            }
            // The child's parent is set to the enclosing container, not to this row.
            child.Parent = ParentContainer;

            this.containerControls.Add(child);
            View control = (View)child;
            // Only the first child gets the remove button. Later children are stacked below it
            // without one.
            if (this.ChildCount == 0)
            {
                // Insert the discard button into the top right corner of the control.
                var innerRelativeLayout = new RelativeLayout(Context);
                innerRelativeLayout.AddView(control, new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));

                this.removeButton = new ImageView(Context);
                this.removeButton.Clickable = true;
                // The button only raises InputRemoved. Removing the row and animating it are left
                // to the subscribers.
                this.removeButton.Click += (sender, e) => { if (this.inputRemoved != null) this.inputRemoved(this, EventArgs.Empty); };
                this.removeButton.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.velocity_discard);
                this.removeButton.SetVisible(this.canRemove, true);

                int removeButtonRightMargin = (int)this.Resources.GetDimension(Resource.Dimension.control_padding);
                int removeButtonTopMargin = (int)this.Resources.GetDimension(Resource.Dimension.control_padding);
                var removeButtonParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                removeButtonParameters.AddRule(LayoutRules.AlignParentTop);
                removeButtonParameters.AddRule(LayoutRules.AlignParentRight);
                removeButtonParameters.TopMargin = removeButtonTopMargin;
                removeButtonParameters.RightMargin = removeButtonRightMargin;
                innerRelativeLayout.AddView(this.removeButton, removeButtonParameters);

                this.AddView(innerRelativeLayout);
            }
            else
            {
                this.AddView(control);
            }
        }
    }
}
