using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Platform.Configuration.Models;
using PrineVan.Mobile.Hub.Configuration.Forms;
using System.Collections;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Base form lookup control
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public abstract class BaseLookupControl<TEntity> : BaseRelationshipControl, IValueProvider, IContainerControl, ITitleProvider, IDateProvider, IResponder, IFocusableControl
            where TEntity : class, IEntity, new()
    {

        #region Events
        /// <summary>
        /// Value changed event handler
        /// </summary>
        protected EventHandler OnValueChanged;

        /// <summary>
        /// Responded event handler
        /// </summary>
        protected EventHandler OnRespondedHandler;
        #endregion

        #region Events
        /// <inheritdoc />
        event EventHandler IValueProvider.ValueChanged
        {
            add
            {
                OnValueChanged += value;
            }
            remove
            {
                OnValueChanged -= value;
            }
        }

        /// <inheritdoc />
        public event EventHandler OnResponded
        {
            add
            {
                OnRespondedHandler += value;
            }
            remove
            {
                OnRespondedHandler -= value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The lookup adapter
        /// </summary>
        protected virtual ILookupAdapter<TEntity> LookupAdapter { get; private set; }

        /// <summary>
        /// The selected item(s) from the lookup
        /// </summary>
        protected abstract IEnumerable<TEntity> SelectedItems { get; set; }
        #endregion

        #region IValueProvider
        /// <inheritdoc />
        string IValueProvider.ValueKey
        {
            get
            {
                return GetValueKey();
            }
        }

        /// <summary>
        /// Gets the value key for this provider
        /// </summary>
        protected string GetValueKey()
        {
            return ContainerConfig.Name;
        }

        /// <inheritdoc />
        bool IValueProvider.Validate()
        {
            return Validate();
        }

        /// <summary>
        /// Validates this control
        /// </summary>

        protected virtual bool Validate()
        {
            return this.IsValid();
        }

        /// <inheritdoc />
        TVariableType IValueProvider.GetValue<TVariableType>()
        {
            return GetValue<TVariableType>();
        }

        /// <inheritdoc />
        void IValueProvider.SetValue<TVariableType>(TVariableType value)
        {
            SetValue(value);
        }

        /// <inheritdoc />
        TVariableType IValueProvider.GetExpressionValue<TVariableType>(string binding)
        {
            if(binding == "IsNull")
            {
                // "IsNull" is answered here before any binding lookup, and is true when nothing is
                // selected.
                return (SelectedItems == null || SelectedItems.Count() == 0).FromBoolean<TVariableType>();
            }

            return GetExpressionValue<TVariableType>(binding);
        }

        /// <summary>
        /// Gets the configured expression value from this lookup
        /// </summary>
        /// <param name="binding"></param>
        protected virtual TVariableType GetExpressionValue<TVariableType>(string binding)
        {
            if(SelectedItems != null && SelectedItems.Any())
            {
                // Handle enumerables vs non enumerables
                if (typeof(TVariableType) != typeof(string) && typeof(IEnumerable).IsAssignableFrom(typeof(TVariableType)))
                {
                    // For enumerable targets other than string, the value of the named property of
                    // every selected item is returned, in a list or array of the target's item type.
                    var elementType = typeof(TVariableType).IsArray ? typeof(TVariableType).GetElementType()
                        : typeof(TVariableType).IsGenericType ? typeof(TVariableType).GetGenericArguments()[0] : typeof(object);
                    var values = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                    foreach (var item in SelectedItems)
                    {
                        values.Add(item.GetType().GetProperty(binding).GetValue(item));
                    }
                    if (typeof(TVariableType).IsArray)
                    {
                        var array = Array.CreateInstance(elementType, values.Count);
                        values.CopyTo(array, 0);
                        return (TVariableType)(object)array;
                    }
                    return (TVariableType)values;
                }
                else
                {
                    // For scalar targets only the first selected item's property is used.
                    return (TVariableType)SelectedItems.Select(i => { return i.GetType().GetProperty(binding).GetValue(i); }).FirstOrDefault();
                }
            }

            // With no selection the default of the type is returned and no property is looked up.
            return default;
        }

        /// <summary>
        /// 
        /// </summary>
        protected abstract TVariableType GetValue<TVariableType>();

        /// <summary>
        /// 
        /// </summary>
        protected abstract void SetValue<TVariableType>(TVariableType value);

        /// <summary>
        /// 
        /// </summary>
        protected abstract string GetReadOnlyText();
        #endregion

        #region Fields
        /// <summary>
        /// Should this control set the primary title for its container
        /// </summary>
        public bool IsPrimaryTitle { get; private set; }
        #endregion

        #region ITitleProvider
        /// <summary>
        /// Should this control set the primary date for its container
        /// </summary>
        public bool IsPrimaryDate { get; private set; }

        /// <summary>
        /// When we apply default values, should the default filters ignore regular expressions
        /// </summary>
        protected bool DefaultFiltersIgnoresLookupFilters { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new form lookup control
        /// </summary>
        /// 
        /// <param name="context"></param>
        /// <param name="config"></param>
        public BaseLookupControl(Context context, IContainer config)
            : base(context, config)
        {


        }
        #endregion

        #region Initialization Methods
        /// <inheritdoc />
        protected override void OnReadOnlyStateChange()
        {
            ShowReadOnlyText(this, GetReadOnlyText);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void OnConfigurationApplied(IFormRelationship config, IConfigurationContext configContext)
        {
            base.OnConfigurationApplied(config, configContext);

            IFormRelationshipLookup lookup = null;
            // Lookup settings are optional; a null lookup is passed on, and the lookup default
            // checks then return false.
            if (config.Settings != null && config.Settings.Lookup != null)
            {
                lookup = config.Settings.Lookup;
            }

            // Set up our adapter if we don't have one yet
            if (LookupAdapter == null)
            {
                // The adapter is built only once; later configuration passes update it in place.
                LookupAdapter = CreateLookupAdapter(lookup, configContext);

                // Our base control doesn't have a selection, so it should always start valid
                // Our children controls may have selections, requiring it to be validated
                EnsureValidSelections();

                // Apply default lookup values if we can
                if (ShouldApplyLookupDefault(lookup) && ApplyLookupDefaultValues(lookup, configContext))
                {
                    // Send out value changed events
                    OnDefaultValuesApplied();
                }
                // Otherwise, check to see if the children had any default values to apply
                else if (ShouldApplyDefault() && ApplyDefaultValues(configContext))
                {
                    // Send out value changed events
                    OnDefaultValuesApplied();
                }
            }
            else
            {
                // Update our adapter in place
                UpdateConfigurationContext(configContext);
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
                if (settings.TryGetBooleanSettings("PrimaryTitle", configContext, out bool? primaryTitle))
                {
                    IsPrimaryTitle = primaryTitle.HasValue ? primaryTitle.Value : default(bool);
                }

                if (settings.TryGetBooleanSettings("PrimaryDate", configContext, out bool? primaryDate))
                {
                    IsPrimaryDate = primaryDate.HasValue ? primaryDate.Value : default(bool);
                }

                if (settings.TryGetBooleanSettings("DefaultFiltersIgnoresLookupFilters", configContext, out bool? defaultFiltersIgnoresLookupFilters))
                {
                    DefaultFiltersIgnoresLookupFilters = defaultFiltersIgnoresLookupFilters.HasValue ? defaultFiltersIgnoresLookupFilters.Value : default(bool);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void AddChildView(View child)
        {
            // Intentionally do nothing so we don't know about any children or child values
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Updates the configuration context
        /// </summary>
        protected void UpdateConfigurationContext(IConfigurationContext configContext)
        {
            // Checking again after the context change drops selections the new context no longer
            // allows.
            LookupAdapter.UpdateConfigurationContext(configContext);

            // Our base control doesn't have a selection, so it should always start valid
            // Our children controls may have selections, requiring it to be validated
            EnsureValidSelections();
        }
        #endregion

        #region Detail
        /// <summary>
        /// Ensures that the already selected items are valid
        /// </summary>
        private void EnsureValidSelections()
        {
            // Read-only controls keep their selections even when they no longer match the lookup.
            if (Editable)
            {
                ILookupSelectionsValidResult<TEntity> result = HasValidSelections(SelectedItems);
                // A null result is treated as valid.
                if (result != null)
                {
                    switch (result.State)
                    {
                        case LookupSelectionsValidResultState.Valid:
                            break;
                        case LookupSelectionsValidResultState.Invalid:
                            OnClearInvalidSelections();
                            break;
                        case LookupSelectionsValidResultState.PartiallyValid:
                            OnPartialClearInvalidSelections(result.ValidSelections);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if the given selected items are valid
        /// </summary>
        /// <param name="selectedItems"></param>
        protected virtual ILookupSelectionsValidResult<TEntity> HasValidSelections(IEnumerable<TEntity> selectedItems)
        {
            // If we have a selected item, it's not null, and we have a lookup adapater, we need to check to see if it still exists in the lookup adapter
            if (selectedItems != null && selectedItems.Any() && LookupAdapter != null)
            {
                // Rebind our lookup adapter to make sure we have the newest items to evaluate
                LookupAdapter.Rebind();

                // Check against the adapter items
                if (LookupAdapter.Exists(selectedItems, out IEnumerable<TEntity> validItems))
                {
                    // If our sets of items aren't the same, we have an change.
                    if (selectedItems.Count() != validItems.Count() || selectedItems.Count() != selectedItems.Intersect(validItems, LookupAdapter.EqualityComparer).Count())
                    {
                        // Only some of the selected items are still valid
                        return new LookupSelectionsValidResult<TEntity>(LookupSelectionsValidResultState.PartiallyValid, validItems);
                    }
                }
                else
                {
                    // None of the selected items are still valid
                    return new LookupSelectionsValidResult<TEntity>(LookupSelectionsValidResultState.Invalid, null);
                }
            }

            // Empty or null selections, and controls without an adapter, count as valid.
            return new LookupSelectionsValidResult<TEntity>(LookupSelectionsValidResultState.Valid, null);
        }

        /// <summary>
        /// Called when we need to partially clear invalid selections
        /// </summary>
        protected virtual void OnPartialClearInvalidSelections(IEnumerable<TEntity> existingSelectedItems)
        {
            SelectedItems = existingSelectedItems;
            // Listeners are told about the smaller selection so dependent values update.
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when we need to clear invalid selections
        /// </summary>
        protected virtual void OnClearInvalidSelections()
        {
            SelectedItems = Enumerable.Empty<TEntity>();
            OnValueChanged?.Invoke(this, EventArgs.Empty);

            // The clear hook runs after the change is raised, so it already sees the empty
            // selection.
            OnSelectedItemsCleared();
        }

        /// <summary>
        /// Called when our configuration context has been updated
        /// </summary>
        protected virtual void OnConfigurationContextUpdated(IConfigurationContext configContext)
        {
            // Do nothing by default
        }

        /// <summary>
        /// Called when the selected items have been cleared due to no longer being valid
        /// </summary>
        protected virtual void OnSelectedItemsCleared()
        {

        }

        /// <summary>
        /// Creates the lookup adapter
        /// </summary>
        /// <param name="lookup"></param>
        /// <param name="configContext"></param>
        /// <returns></returns>
        protected abstract ILookupAdapter<TEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext);

        /// <summary>
        /// Determines if we should apply the lookup default values
        /// </summary>
        /// <param name="lookup"></param>
        /// <returns></returns>
        protected virtual bool ShouldApplyLookupDefault(IFormRelationshipLookup lookup)
        {
            if (lookup == null)
            {
                return false;
            }

            // Lookup defaults need at least one default filter and an empty current selection.
            return ShouldApplyDefault() && lookup.DefaultFilters != null && lookup.DefaultFilters.Any();
        }

        /// <summary>
        /// Determines if we should apply the subcontrol default values
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldApplyDefault()
        {
            return SelectedItems == null || !SelectedItems.Any();
        }

        /// <summary>
        /// Applies the default values for the lookup component
        /// </summary>
        protected virtual bool ApplyLookupDefaultValues(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            if (lookup == null)
            {
                return false;
            }

            // The flag is inverted: if default filters ignore lookup filters, the lookup filters
            // are not applied.
            var items = lookup.GetLookupDefaultData<TEntity>(configContext, !DefaultFiltersIgnoresLookupFilters);
            if (items != null && items.Any())
            {
                // The selection is replaced only when the defaults return at least one item.
                SelectedItems = items;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the default values from the child control
        /// </summary>
        protected virtual bool ApplyDefaultValues(IConfigurationContext configContext)
        {
            // The base control has no child defaults, so this returns false unless a subclass
            // supplies some.
            return false;
        }

        /// <summary>
        /// Called when default values have been applied
        /// </summary>
        protected virtual void OnDefaultValuesApplied()
        {
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region IFocusableControl

        /// <inheritdoc />
        void IFocusableControl.RequestFocus()
        {
            RequestControlFocus();
        }

        /// <inheritdoc />
        protected virtual void RequestControlFocus()
        {

        }
        #endregion

        /// <summary>
        /// The post responder logic to fire off registered services
        /// </summary>
        protected virtual void OnPostResponded()
        {
            OnRespondedHandler?.Invoke(this, EventArgs.Empty);
        }

        #region IResponder
        /// <summary>
        /// Responds to the control requesting an answer
        /// </summary>
        public void Respond()
        {
            IContainerControl control = this;
            // Only a control that is visible, editable and not inside a hidden parent takes focus;
            // otherwise responders are told at once.
            if (control.Visible && (control.Parent == null || control.Parent.Visible) && control.Editable)
            {
                RequestControlFocus();
            }
            else
            {
                OnPostResponded();
            }
        }
        #endregion
    }
}
