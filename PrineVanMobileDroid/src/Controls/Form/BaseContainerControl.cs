/*
 * A vertical LinearLayout that forms one node in a tree of form containers, built from an
 * IContainer configuration. The constructor stores the config, starts out visible and editable,
 * finds the hosting AppCompatActivity and then calls the virtual OnCreate. OnCreate creates the
 * child list, so it must run before any child is added. ApplyConfiguration evaluates the
 * read-only, visibility, editability and title settings against a configuration context, then
 * notifies subclasses through OnReadOnlyStateChange. AddChildControl links a child to this parent
 * once and adds it to the layout. Subclasses customise behaviour through the virtual hooks, and
 * can swap their visible children for a read-only text view with ShowReadOnlyText.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Opengl;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Droid.Controls.Form.Relationship;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using Android.Hardware.Camera2.Params;
using PrineVan.Mobile.Core.UI.Container.Setting;
using Object = Java.Lang.Object;
using String = Java.Lang.String;
using StringBuilder = System.Text.StringBuilder;


namespace PrineVan.Mobile.Droid.Controls.Form
{
    public abstract class BaseContainerControl : LinearLayout, IContainerControl
    {
        /// <summary>
        /// Stays null for a root container, and SetParent allows it to be assigned only once.
        /// </summary>
        private IContainerControl parent;
        /// <summary>
        /// Both start true in the constructor. Editable can be turned off by the ReadOnly setting
        /// or by the Editable expression in ApplyConfiguration.
        /// </summary>
        bool visible, editable;
        /// <summary>
        /// Created in OnCreate rather than here, so an override of OnCreate that skips
        /// base.OnCreate leaves it null.
        /// </summary>
        IList<IContainerControl> childContainerControls;

        private string containerName;
        private string title;

        /// <summary>
        /// Stays null when the context is neither an AppCompatActivity nor a ContextWrapper whose
        /// BaseContext is one.
        /// </summary>
        protected Android.Support.V7.App.AppCompatActivity Activity { get; private set; }

        IContainerControl IContainerControl.Parent
        {
            get { return GetParent(); }
            // Routed through SetParent, so a second assignment throws InvalidOperationException.
            set { SetParent(value); }
        }

        bool IContainerControl.Visible
        {
            get { return GetVisible(); }
        }

        bool IContainerControl.Editable
        {
            get { return GetEditable(); }
        }

        protected bool Editable
        {
            get { return GetEditable(); }
        }

        public IEnumerable<IContainerControl> ChildContainerControls
        {
            get
            {
                return this.childContainerControls;
            }
        }


        public string ContainerName
        {
            get
            {
                return containerName;
            }
        }

        /// <summary>
        /// Falls back in order: this container's own title, then the parent's ContainerTitle (which
        /// may recurse further up), then ContainerName. For example, an untitled child under a
        /// parent titled "Details" returns "Details" unless UseParentTitleWhenNoTitle is false.
        /// </summary>
        public string ContainerTitle
        {
            get
            {
                if (string.IsNullOrEmpty(this.title))
                {
                    var parentContainer = this.parent as BaseContainerControl;
                    if (UseParentTitleWhenNoTitle && parentContainer != null)
                    {
                        return parentContainer.ContainerTitle;
                    }
                    return ContainerName;
                }
                return this.title;
            }
        }

        /// <summary>
        /// Subclasses override this to return false when an untitled container should show its own
        /// name rather than its parent's title.
        /// </summary>
        protected virtual bool UseParentTitleWhenNoTitle
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Follows Parent links upward and returns the first container whose Parent is null, which
        /// is this container when it has no parent.
        /// </summary>
        protected IContainerControl RootParentContainer
        {
            get
            {
                return GetRootParentContainer(this);
            }
        }

        /// <summary>
        /// OnCreate is virtual and is called from here, so an override runs before the subclass's
        /// own constructor body.
        /// </summary>
        public BaseContainerControl(Context context, IContainer config) : base(context)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            ContainerConfig = config;
            visible = true;
            editable = true;
            this.containerName = ContainerConfig.Name;
            SetActivity(context);
            OnCreate();
        }

        /// <summary>
        /// The ReadOnly setting can only turn editing off. A parsed "true" clears editable, while
        /// "false" or unparsable text leaves it unchanged. The Editable expression is evaluated
        /// afterwards, so when present its result wins over the ReadOnly setting.
        /// </summary>
        public virtual void ApplyConfiguration(IConfigurationContext configContext)
        {
            var containerSettings = ContainerConfig.GetSettings<IContainerSettings>();

            string value;
            bool isReadOnly;
            if (containerSettings != null && containerSettings.TryGetTextSetting("ReadOnly", configContext, out value) && bool.TryParse(value, out isReadOnly))
            {
                if (isReadOnly)
                {
                    this.editable = false;
                }
            }

            // Set visibility
            if (ContainerConfig.Visible != null)
            {
                // Visibility only changes when the configuration defines an expression; otherwise
                // the current value is kept.
                visible = ContainerConfig.Visible.Evaluate(configContext);
                AndroidControlUtility.SetVisible(this, visible, true);
            }
            if (ContainerConfig.Editable != null)
            {
                editable = ContainerConfig.Editable.Evaluate(configContext);
            }

            // Triggers either way, so a control made editable again can restore itself
            OnReadOnlyStateChange();

            // Apply custom title text if specified
            if (ContainerConfig.Title != null)
            {
                // The title is evaluated after OnReadOnlyStateChange, so an override reading
                // ContainerTitle there still sees the previous title.
                title = ContainerConfig.Title.Evaluate(configContext);
            }
        }

        /// <summary>
        /// Children that already have a parent are silently ignored, so adding the same child twice
        /// is harmless. Children that are not Views are tracked in the list but never added to the
        /// layout.
        /// </summary>
        public void AddChildControl(IContainerControl child)
        {
            if (child.Parent == null)
            {
                this.childContainerControls.Add(child);
                // Setting Parent runs SetParent, which applies this container's padding to the
                // child if this container is an IPaddingProvider. That happens before the child's
                // view is added.
                child.Parent = this;

                if (child is View)
                {
                    this.AddChildView(child as View);
                }

                OnChildControlAdded(child);
            }
        }

        protected virtual void OnChildControlAdded(IContainerControl child)
        {
        }


        public virtual void OnAddingChildrenComplete(IContainer config)
        {
        }

        /// <summary>
        /// By default a container depends on every variable its configuration references;
        /// subclasses can narrow or extend this.
        /// </summary>
        public virtual IEnumerable<IConfigurationVariable> GetDependentFields()
        {
            return ContainerConfig.GetVariables();
        }

        public virtual IContainer ContainerConfig { get; private set; }


        /// <summary>
        /// The base call must stay in overrides because it creates the child list that
        /// AddChildControl writes to.
        /// </summary>
        protected virtual void OnCreate()
        {
            Orientation = Android.Widget.Orientation.Vertical;
            childContainerControls = new List<IContainerControl>();
        }

        /// <summary>
        /// Called at the end of every ApplyConfiguration, whether or not editability changed.
        /// </summary>
        protected virtual void OnReadOnlyStateChange()
        {

        }

        /// <summary>
        /// A non-null value marks the read-only display as active. The handler and hidden list hold
        /// what is needed to undo it.
        /// </summary>
        private FormReadOnlyTextView readOnlyTextView;
        private EventHandler readOnlyValueChangedHandler;
        private readonly List<Android.Views.View> hiddenChildren = new List<Android.Views.View>();

        /// <summary>
        /// In read-only mode every visible child is hidden and a text view shows the read-only text
        /// instead, refreshed on each value change, until the control is made editable again and
        /// the hidden children come back.
        /// </summary>
        protected void ShowReadOnlyText(IValueProvider valueProvider, Func<string> getReadOnlyText)
        {
            // The null check prevents building a second text view on repeated calls. Only children
            // visible at this moment are hidden, so children that were already hidden stay hidden
            // after restoring.
            if (!Editable && readOnlyTextView == null)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    Android.Views.View child = GetChildAt(i);
                    if (child != null && child.Visibility == ViewStates.Visible)
                    {
                        AndroidControlUtility.SetVisible(child, false);
                        hiddenChildren.Add(child);
                    }
                }

                readOnlyTextView = new FormReadOnlyTextView(Context);
                readOnlyTextView.Text = getReadOnlyText();
                AddView(readOnlyTextView);

                // The view is copied into a local so the handler keeps updating the view it was
                // created for.
                var textView = readOnlyTextView;
                readOnlyValueChangedHandler = (object sender, EventArgs e) =>
                {
                    textView.Text = getReadOnlyText();
                };
                valueProvider.ValueChanged += readOnlyValueChangedHandler;
            }
            else if (Editable && readOnlyTextView != null)
            {
                // The stored handler is removed from the provider passed in now, so the same
                // provider must be used for both calls.
                valueProvider.ValueChanged -= readOnlyValueChangedHandler;
                readOnlyValueChangedHandler = null;
                RemoveView(readOnlyTextView);
                readOnlyTextView = null;

                foreach (Android.Views.View child in hiddenChildren)
                {
                    AndroidControlUtility.SetVisible(child, true);
                }
                hiddenChildren.Clear();
            }
        }

        /// <summary>
        /// Children that implement IFullHeightContainerControl fill the parent in both directions;
        /// other children keep their default layout parameters. A null child is skipped.
        /// </summary>
        protected virtual void AddChildView(Android.Views.View child)
        {
            if (child != null)
            {
                if (child is IFullHeightContainerControl)
                {
                    AddView(child, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                }
                else
                {
                    AddView(child);
                }
            }
        }

        private IContainerControl GetParent()
        {
            return this.parent;
        }

        /// <summary>
        /// Assigning null while no parent is set is allowed. Custom padding is applied only when
        /// the new parent provides it.
        /// </summary>
        private void SetParent(IContainerControl parent)
        {
            if (this.parent != null)
            {
                throw new InvalidOperationException("Container Control already has a parent.");
            }

            this.parent = parent;
            if(parent is IPaddingProvider)
            {
                ApplyCustomPadding(((IPaddingProvider)parent).GetPadding());
            }
        }

        protected bool GetVisible()
        {
            return visible;
        }

        protected virtual void ApplyCustomPadding(SimplePadding simplePadding)
        {
        }

        private bool GetEditable()
        {
            return editable;
        }

        /// <summary>
        /// Only one level of ContextWrapper is unwrapped; a context wrapped more deeply leaves
        /// Activity null.
        /// </summary>
        private void SetActivity(Context context)
        {
            if (context is Android.Support.V7.App.AppCompatActivity)
            {
                Activity = context as Android.Support.V7.App.AppCompatActivity;
            }
            else if (context is ContextWrapper)
            {
                var contextWrapper = (ContextWrapper)context;
                if (contextWrapper.BaseContext is Android.Support.V7.App.AppCompatActivity)
                {
                    Activity = contextWrapper.BaseContext as Android.Support.V7.App.AppCompatActivity;
                }
            }
        }

        /// <summary>
        /// Recurses once per ancestor until it reaches a control with no parent.
        /// </summary>
        private IContainerControl GetRootParentContainer(IContainerControl control)
        {
            if (control.Parent != null)
            {
                return GetRootParentContainer(control.Parent);
            }
            return control;
        }
    }
}
