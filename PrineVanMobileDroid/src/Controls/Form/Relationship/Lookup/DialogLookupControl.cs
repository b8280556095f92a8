using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Base single item form lookup control
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public abstract class DialogLookupControl<TEntity> : BaseLookupControl<TEntity>
            where TEntity : class, IEntity, new()
    {
        #region Fields
        /// <summary>
        /// 
        /// </summary>
        private IEnumerable<TEntity> selectedItems;
        #endregion

        #region Properties
        /// <summary>
        /// The velocity application
        /// </summary>
        protected VelocityApplication VelocityApplication
        {
            get
            {
                return VelocityApplication.Current;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected EditText TextBox { get; private set; }

        /// <inheritdoc />
        protected override IEnumerable<TEntity> SelectedItems
        {
            get
            {
                return selectedItems;
            }
            set
            {
                SetSelectedItems(value);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new form lookup control
        /// </summary>
        /// 
        /// <param name="context"></param>
        /// <param name="config"></param>
        public DialogLookupControl(Context context, IContainer config)
            : base(context, config)
        {

        }
        #endregion

        #region Initialization Methods
        /// <summary>
        /// 
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Starts as an empty list, so SelectedItems is not null before anything is picked.
            selectedItems = new List<TEntity>();
            TextBox = new FormEditText(Context);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(TextBox);
            TextBox.Focusable = false;
            TextBox.Click += OnTextBoxClicked;
            AddView(TextBox);
        }

        /// <summary>
        /// Configure the lookup adapter
        /// </summary>
        protected override void OnConfigurationApplied(IFormRelationship config, IConfigurationContext configContext)
        {
            base.OnConfigurationApplied(config, configContext);

            // Update our adapter's configuration context if we have one
            if (LookupAdapter != null)
            {
                LookupAdapter.UpdateConfigurationContext(configContext);
            }
        }

        /// <summary>
        /// Sets the currently selected items
        /// </summary>
        protected void SetSelectedItems(IEnumerable<TEntity> selectedItems)
        {
            this.selectedItems = selectedItems;
            // A null value here throws, so callers must pass an empty sequence to clear.
            TextBox.Text = string.Join(", ", selectedItems.Select(i => GetItemText(i)).ToArray());
        }

        /// <summary>
        /// 
        /// </summary>
        protected void OnTextBoxClicked(object sender, System.EventArgs e)
        {
            if (Activity != null)
            {
                // Clear focus on any control with focus so that we youself open even if focus is lost
                if(Activity.CurrentFocus != null)
                {
                    // Focus is cleared so any focused field gives up focus before the dialog
                    // opens.
                    Activity.CurrentFocus.ClearFocus();
                }

                // Load our items
                LookupAdapter.DataBind();

                // Present the dialog
                var fragment = CreateRelationshipLookupDialogFragment(out string tag);
                fragment.Show(Activity.SupportFragmentManager, tag);
            }
        }

        /// <summary>
        /// Sets the padding for this element.
        /// </summary>
        protected override void ApplyCustomPadding(SimplePadding padding)
        {
            base.ApplyCustomPadding(padding);
            FormEditText.ChangePadding(Context, TextBox, padding);
        }

        /// <summary>
        /// Called when items are selected
        /// </summary>
        protected virtual void OnItemsSelected(IEnumerable<TEntity> items)
        {
            SelectedItems = items;
            // Responders run before listeners hear about the value change.
            OnPostResponded();
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 
        /// </summary>
        protected abstract string GetItemText(TEntity item);

        /// <summary>
        /// Creates the relationship lookup fragment with borwsing capabilities
        /// </summary>
        protected abstract RelationshipLookupDialogFragment<TEntity> CreateRelationshipLookupDialogFragment(out string tag);
        #endregion

        #region IValueProvider
        /// <inheritdoc />
        protected override string GetReadOnlyText()
        {
            return TextBox.Text;
        }
        #endregion

        /// <inheritdoc />
        protected override void RequestControlFocus()
        {
            base.RequestControlFocus();
            OnTextBoxClicked(this, EventArgs.Empty);
        }
    }
}
