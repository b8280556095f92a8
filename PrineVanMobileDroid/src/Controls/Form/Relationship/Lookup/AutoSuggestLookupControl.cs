using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;

using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Droid.Fragments.Form;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.UI.Container.Setting;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Base auto suggest lookup control
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public abstract class AutoSuggestLookupControl<TEntity> : BaseSingleLookupControl<TEntity>, IActivityResultRequester
            where TEntity : class, IEntity, new()
    {

        #region Fields
        /// <summary>
        /// Holds the chosen entity apart from the text box, so free text can be shown while this
        /// stays null.
        /// </summary>
        private TEntity selectedItem;

        /// <summary>
        /// Cached after the first lookup of the nearest naming container; a miss is not cached and
        /// gets searched again.
        /// </summary>
        private INamingContainer namingContainer;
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
        /// The lookup settings
        /// </summary>
        protected IFormRelationshipLookup Lookup { get; private set; }

        /// <summary>
        /// The configuration context
        /// </summary>
        protected IConfigurationContext ConfigurationContext { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        protected override TEntity SelectedItem
        {
            get
            {
                return GetSelectedItem();
            }
            set
            {
                SetSelectedItem(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected string SelectedText
        {
            get
            {
                // Empty text is returned as null, so callers only have to check for null to mean
                // "no free text".
                return (!string.IsNullOrEmpty(TextBox.Text)) ? TextBox.Text : default(string);
            }
            set
            {
                TextBox.Text = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected bool AllowTextValue { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        protected EditText TextBox { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        protected INamingContainer NamingContainer
        {
            get
            {
                // Searched lazily because the closest container is only known once the control
                // sits inside the view tree.
                return namingContainer ?? (namingContainer = this.FindClosestContainerOfType<INamingContainer>());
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
        public AutoSuggestLookupControl(Context context, IContainer config)
            : base(context, config)
        {

        }
        #endregion

        #region Init Methods
        /// <summary>
        /// 
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            TextBox = new FormEditText(Context);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(TextBox);
            // Not focusable, so a tap opens the selection screen and never the soft keyboard for
            // typing in place.
            TextBox.Focusable = false;
            TextBox.Click += OnTextBoxClicked;
            AddView(TextBox);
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
        /// Sets the selected item based on the given value
        /// </summary>
        /// <param name="value"></param>
        private void SetSelectedItem(TEntity value)
        {
            selectedItem = value;
            // Changing the item always rewrites the text box, so text and item stay in step; a
            // null item clears the text.
            SelectedText = (value != null) ? GetDisplayText(value) : string.Empty;
        }

        /// <summary>
        /// Gets the selected item
        /// </summary>
        private TEntity GetSelectedItem()
        {
            return selectedItem;
        }

        /// <inheritdoc />
        protected override void OnConfigurationApplied(IFormRelationship config, IConfigurationContext configContext)
        {
            base.OnConfigurationApplied(config, configContext);

            // Only adapters that are also list adapters get their context updated here, on top of
            // what the base does.
            if (LookupAdapter != null && LookupAdapter is IListAdapter)
            {
                LookupAdapter.UpdateConfigurationContext(configContext);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void EvaluateContainerSettings(IFormRelationshipSettings settings, IConfigurationContext configContext)
        {
            base.EvaluateContainerSettings(settings, configContext);

            if (settings != null)
            {
                // Free text stays off unless "AllowFreeText" is present and has a value.
                AllowTextValue = (settings.TryGetBooleanSettings("AllowFreeText", configContext, out bool? allowFreeText) && allowFreeText.HasValue) ? allowFreeText.Value : default(bool);
            }
        }

        /// <inheritdoc />
        protected override ILookupAdapter<TEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            // Store off the lookup configuration and config context to use later
            Lookup = lookup;
            // The lookup and context are kept because the tap handler later registers them for the
            // selection activity.
            ConfigurationContext = configContext;

            return CreateAutoSuggestLookupAdapter(lookup, configContext);
        }

        /// <summary>
        /// Creates an auto suggest lookup adapter using the given information
        /// </summary>
        /// 
        /// <param name="lookup"></param>
        /// <param name="configContext"></param>
        protected abstract ILookupAdapter<TEntity> CreateAutoSuggestLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext);

        /// <inheritdoc />
        protected override ILookupSelectionsValidResult<TEntity> HasValidSelections(IEnumerable<TEntity> selectedItems)
        {
            // If there are no existing selections, ensure that we are allow free text or that we can't actually have free text
            if (selectedItems == null || !selectedItems.Any())
            {
                // If we don't allow free text and we do have selected text, we know we are invalid
                if (!AllowTextValue && !string.IsNullOrEmpty(SelectedText))
                {
                    // With no entity selected, leftover text is invalid unless free text is
                    // allowed, so the base clears it.
                    return new LookupSelectionsValidResult<TEntity>(LookupSelectionsValidResultState.Invalid, null);
                }
                else
                {
                    // We don't have selected items, but we are either allowed to have free text, or the free text is empty, and either way means we are in a valid state
                    return new LookupSelectionsValidResult<TEntity>(LookupSelectionsValidResultState.Valid, null);
                }
            }

            // We have selections, so defer to the base to handle the validation
            return base.HasValidSelections(selectedItems);
        }

        /// <inheritdoc />
        protected override bool ShouldApplyLookupDefault(IFormRelationshipLookup lookup)
        {
            bool shouldApplyLookupDefault = base.ShouldApplyLookupDefault(lookup);

            // If we can apply the lookup default, and we allow free text, we only want to apply this if we our free text is empty
            if (shouldApplyLookupDefault && AllowTextValue)
            {
                // A default must not overwrite free text the user has already typed.
                shouldApplyLookupDefault = string.IsNullOrEmpty(SelectedText);
            }

            return shouldApplyLookupDefault;
        }
        #endregion

        /// <inheritdoc />
        protected override string GetReadOnlyText()
        {
            // Free text and an entity's display text both live in the text box, so it serves as
            // read-only text for either.
            return TextBox.Text;
        }

        #region Abstract Methods
        /// <summary>
        /// Tries to get the display text for a given entity
        /// </summary>
        /// 
        /// <param name="value"></param>
        protected abstract string GetDisplayText(TEntity value);
        #endregion

        #region Property Getters Setters
        /// <inheritdoc />
        protected override TVariableType GetValue<TVariableType>()
        {
            // The selected entity wins; if it gives no value, the text is converted instead, which
            // makes free text work as a value.
            if (TryGetValueFromSelectedItem(SelectedItem, out TVariableType value) && value != null)
            {
                return value;
            }
            else
            {
                // SelectedText is null when the box is empty, so the conversion gets null in that
                // case.
                return SelectedText.FromText<TVariableType>();
            }
        }

        /// <summary>
        /// Attempts to get a value from the selected item if one exists
        /// </summary>
        /// <typeparam name="TVariableType"></typeparam>
        /// <param name="selectedItem"></param>
        /// <param name="value"></param>
        protected abstract bool TryGetValueFromSelectedItem<TVariableType>(TEntity selectedItem, out TVariableType value);

        /// <inheritdoc />
        protected override void SetValue<TVariableType>(TVariableType value)
        {
            // A value that maps to an entity selects it; any other value clears the selected item
            // and becomes plain text.
            if (TryGetSelectedEntityFromValue(value, out TEntity entity) && entity != null)
            {
                SelectedItem = entity;
            }
            else
            {
                SetSelectedItem(default);
                SelectedText = value.ToText();
            }
        }

        /// <summary>
        /// Attempts to get the selected entity from the given value
        /// </summary>
        /// <typeparam name="TVariableType"></typeparam>
        /// <param name="value"></param>
        /// <param name="entity"></param>
        protected abstract bool TryGetSelectedEntityFromValue<TVariableType>(TVariableType value, out TEntity entity);
        #endregion

        #region Events
        /// <summary>
        /// 
        /// </summary>
        private void OnTextBoxClicked(object sender, System.EventArgs e)
        {
            // Without a hosting activity a tap does nothing, since nothing could start the
            // selection screen.
            if (Activity != null)
            {
                if (Activity is IFormActivity)
                {
                    (Activity as IFormActivity).CurrentActivityResultRequester = this;
                }

                // Get our intent
                var intent = new Intent(Context, typeof(AutoSuggestLookupActivity));

                // Add the extra values
                AddExtraIntentValues(intent);

                // Register the objects so that the selection activity can get them
                VelocityApplication.ApplicationItemsHolder.RegisterItem("AutoSuggestLookup", Lookup);
                // These objects can't travel in the intent, so they go to the shared application
                // holder under fixed keys the selection activity reads.
                VelocityApplication.ApplicationItemsHolder.RegisterItem("AutoSuggestConfigurationContext", ConfigurationContext);

                // The request code has to match the code in RequestCodes, or the result won't be
                // routed back here.
                Activity.StartActivityForResult(intent, ActivityResultRequestCodes.AutoSuggestLookupRequest);
                Activity.OverridePendingTransition(2130771984, 2130771985);
            }
        }

        /// <summary>
        /// Adds the extra intent values
        /// </summary>
        /// <param name="intent"></param>
        protected virtual void AddExtraIntentValues(Intent intent)
        {
            // Selection limits and the free-text flag go along so the selection screen can enforce
            // the same rules.
            AndroidControlUtility.PutExtra(intent, "MinimumItems", MinimumItems);
            AndroidControlUtility.PutExtra(intent, "MaximumItems", MaximumItems);
            intent.PutExtra("AllowTextValue", AllowTextValue);

            if (ContainerConfig is IFormRelationship config && config.Settings != null)
            {
                intent.PutExtra("RelationshipEntityName", config.Settings.EntityName);
            }

            // Put in our container name if we have one
            if (NamingContainer != null && NamingContainer.GetContainerTitle().Count() == 1)
            {
                // A container name is passed only when the title is a single part.
                intent.PutExtra("ContainerName", NamingContainer.GetContainerTitle().FirstOrDefault());
            }
        }

        /// <inheritdoc />
        Android.App.Activity IActivityResultRequester.Activity
        {
            get
            {
                return Activity;
            }
        }

        /// <inheritdoc />
        /// <returns></returns>
        IEnumerable<int> IActivityResultRequester.RequestCodes
        {
            get
            {
                // Must stay equal to the code passed to StartActivityForResult.
                yield return ActivityResultRequestCodes.AutoSuggestLookupRequest;
            }
        }

        /// <inheritdoc />
        void IActivityResultRequester.OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // A cancel or a missing result leaves the selection as it is and does not fire the
            // responded handlers.
            if (resultCode == Android.App.Result.Ok && data != null)
            {
                // Handle setting the selected item and text based on if one or both were supplied
                string modelId = data.GetStringExtra("ResultSelectedId");
                string text = data.GetStringExtra("ResultSelectedText");

                // A returned id takes priority over returned text; text is used only when no
                // entity can be resolved.
                if (!string.IsNullOrEmpty(modelId) && TryGetSelectedEntityFromValue(modelId, out TEntity item) && item != null)
                {
                    // Set the item and notify of a change
                    SetSelectedItem(item);
                    OnValueChanged?.Invoke(this, System.EventArgs.Empty);
                }
                else if (AllowTextValue && !string.IsNullOrEmpty(text))
                {
                    // If freetext is allowed, set the text and notify of a change
                    SetSelectedItem(default);
                    // The item is cleared first because SetSelectedItem also empties the text box;
                    // setting the text afterwards keeps it.
                    SelectedText = text;
                    OnValueChanged?.Invoke(this, System.EventArgs.Empty);
                }

                // Fire off any services that are registered to receive answers from this control
                OnPostResponded();
            }
        }

        /// <inheritdoc />
        protected override void RequestControlFocus()
        {
            base.RequestControlFocus();
            // Focusing this control opens the selection screen right away, the same as a tap.
            OnTextBoxClicked(this, System.EventArgs.Empty);
        }
        #endregion
    }
}
