namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Activities.Form;
    using Android.App;
    using Android.Content;
    using Android.Widget;
    using static Application.AndroidApplication;
    using Controls.Widget;
    using Mobile.Core.DataConversion;
    using Mobile.Core.Storage.Orm;
    using Mobile.Core.Storage.Orm.Entity;
    using Mobile.Core.UI.Container.Setting;
    using Platform.Configuration;
    using Platform.Configuration.Forms;
    using Adapters.Lookup;
    using IFormRelationship = Platform.Configuration.Forms.IFormRelationship;

    /// <summary>
    /// Base for controls that pick nodes in TreeLookupActivity. The selection is sent out and read
    /// back as string node ids through intent extras, under request code 997.
    /// </summary>
    public abstract class TreeLookupControl<TEntity> : BaseLookupControl<TEntity>, IActivityResultRequester
        where TEntity : class, IEntity, new()
    {
        private IEnumerable<TEntity> selectedItems;

        /// <summary>
        /// Override of the name to set on the adapter holder for fetching the adapter.
        /// </summary>
        public abstract string AdapterKey { get; }

        /// <summary>
        /// The node type should override this method to provide to the tree activity a method of
        /// communicating what items in the tree should be selected as default values. This is a required
        /// override because the user can customize the tree lookup control's semantic IDs to match
        /// numerical IDs (i.e. default to particular tree item based on ID).
        /// </summary>
        /// <returns>An enumeration of strings, each representing the node id.</returns>
        protected abstract IEnumerable<string> GetSelectedNodesAsExtra();

        /// <summary>
        /// Given the string ids of nodes, the subclass should return an enumeration with the
        /// converted strings to TEntity entities.
        /// </summary>
        /// <param name="selectedIds">The list of node ids to convert.</param>
        /// <returns>An enumeration of entities matching the ids.</returns>
        protected abstract IEnumerable<TEntity> GetSelectedNodesFromExtra(IEnumerable<string> selectedIds);

        /// <summary>
        /// Subclasses should override this method to provide the text to present in the label.
        /// </summary>
        /// <param name="node">The node whose display name will be displayed.</param>
        /// <returns>The string name of the node.</returns>
        protected abstract string GetNodeDisplayName(TEntity node);

        /// <summary>
        /// Given a selected entity, subclasses should override this method to provide the proper
        /// semantic IDs to the Lookup tree activity to expand to the correct node after launch.
        /// </summary>
        /// <returns>The id path the subclass needs to trace to get to a node ID.</returns>
        /// <param name="node">The node to start tracing from.</param>
        /// <param name="rootId">The ID of the root node, string representation of the ID.</param>
        protected abstract IEnumerable<string> BuildInitialNavigationNodeIdStack(TEntity node, string rootId);

        /// <summary>
        /// Override this method to provide a single string representation of the root id for the
        /// vocabulary. This is called before adding the settings.
        /// </summary>
        /// <param name="treatDefaultAsRoot">True if the default setting should also decide the root
        /// element.</param>
        /// <returns>The string representation of the root tree ID that is the only root element in the lookup. This
        /// should not return a list. If there is more than one root item or if there is no such root,
        /// the return value should be null.</returns>
        protected abstract string GetSingleRootTreeId(bool treatDefaultAsRoot);

        /// <summary>
        /// VelocityApplication instance, for ease of access.
        /// </summary>
        protected VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }

        /// <summary>
        /// The underlying Lookup configuration this control is applying.
        /// </summary>
        protected IFormRelationshipLookup Lookup { get; private set; }

        /// <summary>
        /// The configuration context under which this control is operating.
        /// </summary>
        protected IConfigurationContext ConfigurationContext { get; private set; }

        /// <summary>
        /// The actual placeholder widget for setting the container's indicated value.
        /// </summary>
        protected EditText TextBox { get; private set; }

        /// <summary>
        /// An enumeration of TEntity items that get displayed in the EditText of this control.
        /// </summary>
        protected override IEnumerable<TEntity> SelectedItems
        {
            get { return this.selectedItems; }
            // Every assignment goes through SetSelectedItems so the text box stays in sync. The
            // value must not be null.
            set { this.SetSelectedItems(value); }
        }

        /// <inheritdoc />
        Activity IActivityResultRequester.Activity
        {
            get
            {
                return Activity;
            }
        }

        /// <inheritdoc />
        public TreeLookupControl(Context context, IContainer config)
            : base(context, config)
        {
            // Starts with an empty list so that Any, Count and Join never see null. This runs
            // before OnCreate, so TextBox must already exist when SetSelectedItems is called here.
            this.SelectedItems = new List<TEntity>();
        }

        /// <inheritdoc />
        protected override void OnCreate()
        {
            base.OnCreate();

            // Create the textbox for showing what is selected.
            TextBox = new FormEditText(Context);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(TextBox);
            // Not focusable, so a tap opens the tree activity instead of the keyboard.
            TextBox.Focusable = false;
            TextBox.Click += this.OnTextBoxClicked;

            this.AddView(TextBox);
        }

        /// <summary>
        /// Sets the specified items to TextBox definition, along with entity level mapping.
        /// </summary>
        /// <param name="selectedItems">The enumeration of items to set.</param>
        protected void SetSelectedItems(IEnumerable<TEntity> selectedItems)
        {
            this.selectedItems = selectedItems;
            // Items are shown comma separated, for example "Plant A, Line 3".
            TextBox.Text = string.Join(", ", selectedItems.Select(node => this.GetNodeDisplayName(node)));
        }

        private void OnTextBoxClicked(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                // The form activity routes its OnActivityResult to this control using this
                // requester reference.
                if (Activity is IFormActivity)
                {
                    (Activity as IFormActivity).CurrentActivityResultRequester = this;
                }

                var tree = new Intent(Context, typeof(TreeLookupActivity));
                this.AddExtraIntentValues(tree);
                // The lookup and context objects cannot go through the intent, so they are
                // registered in the shared holder under fixed keys that the tree activity reads.
                this.VelocityApplication.ApplicationItemsHolder.RegisterItem<IFormRelationshipLookup>("TreeRelationshipLookup", Lookup);
                this.VelocityApplication.ApplicationItemsHolder.RegisterItem<IConfigurationContext>("TreeConfigurationContext", this.ConfigurationContext);
                // 997 must match RequestCodes, or the result will not be routed back here.
                Activity.StartActivityForResult(tree, ActivityResultRequestCodes.TreeLookupRequest);
                Activity.OverridePendingTransition(Resource.Animation.velocity_popover_in, Resource.Animation.velocity_popover_out);
            }
        }

        /// <inheritdoc />
        protected override void RequestControlFocus()
        {
            base.RequestControlFocus();
            // Focusing the control opens the tree picker directly.
            this.OnTextBoxClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Method for adding any extra values to the intent on start.
        /// </summary>
        /// <param name="intent">The intent to add values to.</param>
        protected virtual void AddExtraIntentValues(Intent intent)
        {
            if (this.MinimumItems != null)
            {
                intent.PutExtra("MinimumItems", this.MinimumItems.Value);
            }

            if (this.MaximumItems != null)
            {
                intent.PutExtra("MaximumItems", this.MaximumItems.Value);
            }

            intent.PutExtra("ContainerName", ContainerName);
            intent.PutExtra("AdapterKey", AdapterKey);

            // Fetch the preference of whether the root ID should be interpreted as the
            // Default data or the one returned from the adapter
            bool defaultAsRoot = false;

            if (ContainerConfig is IFormRelationship)
            {
                var relationship = ContainerConfig as IFormRelationship;

                // Update for Entity of the relationship
                if (relationship.Settings != null)
                {
                    intent.PutExtra("RelationshipEntityName", relationship.Settings.EntityName);
                }

                // Fetch the preference of whether the root ID should be interpreted as the
                // Default data or the one returned from the adapter
                bool? defaultAsRootVal;
                // Settings may be null here too; TryGetBooleanSettings then returns false.
                if (relationship.Settings.TryGetBooleanSettings("DefaultAsRoot", ConfigurationContext, out defaultAsRootVal)
                    && defaultAsRootVal != null)
                {
                    defaultAsRoot = defaultAsRootVal.Value;
                }
            }

            // The same root id goes into the navigation stack, so the stack and the tree activity
            // share one root.
            string value = this.GetSingleRootTreeId(defaultAsRoot);
            intent.PutExtra("SingleRootTreeId", value);

            // If there are selected items, add them to the intent as well.
            if (SelectedItems != null && SelectedItems.Any())
            {
                IEnumerable<string> selectedNodeIds = this.GetSelectedNodesAsExtra();
                intent.PutExtra("SelectedNodeIds", selectedNodeIds.ToArray());

                // If there is exactly one selected item, add the node ids stack as well.
                if (SelectedItems.Count() == 1)
                {
                    // The navigation path is only sent for a single selection. With several items
                    // there is no single path to open.
                    intent.PutExtra("InitialNavigationNodeIdStack",
                        this.BuildInitialNavigationNodeIdStack(SelectedItems.ElementAt(0), value).ToArray());
                }
            }
        }

        /// <inheritdoc />
        protected override void ApplyCustomPadding(SimplePadding padding)
        {
            base.ApplyCustomPadding(padding);
            FormEditText.ChangePadding(Context, TextBox, padding);
        }

        /// <inheritdoc />
        protected override ILookupAdapter<TEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            // Keeps the lookup and context for the tree activity. Returning null means
            // LookupAdapter stays null for tree controls.
            this.Lookup = lookup;
            this.ConfigurationContext = configContext;

            // Tree lookup control does not use a standard adapter format.
            return null;
        }

        /// <inheritdoc />
        public IEnumerable<int> RequestCodes
        {
            get { return new int[] { ActivityResultRequestCodes.TreeLookupRequest }; }
        }

        /// <inheritdoc />
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled result keeps the current selection. On OK, a missing extra is passed to
            // the subclass as null.
            if (resultCode == Result.Ok)
            {
                string[] selectedIds = data.GetStringArrayExtra("SelectedNodeIds");
                this.SelectedItems = this.GetSelectedNodesFromExtra(selectedIds);
                // Only user choices reach OnSelectedItemsSetByUser, so applying defaults never
                // overwrites the stored last-used location.
                this.OnSelectedItemsSetByUser();
                this.OnPostResponded();
            }
        }

        /// <summary>
        /// Subclasses can optionally override this method. It is especially important when 
        /// overridden in order to save the most recently selected item (step-wise navigation bar).
        /// </summary>
        protected virtual void OnSelectedItemsSetByUser()
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        protected override string GetReadOnlyText()
        {
            return this.TextBox.Text;
        }
    }
}
