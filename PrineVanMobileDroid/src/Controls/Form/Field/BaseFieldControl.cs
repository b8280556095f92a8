/*
 * Base for form field controls: a field's key, validation and value are reached through explicit
 * IValueProvider members that forward to protected members each field type supplies.
 * ApplyConfiguration runs the base configuration, then, for IFormField configs, reads the
 * PrimaryTitle and PrimaryDate settings and calls the OnConfigurationApplied hook. Respond either
 * moves focus into the field or, for hidden or non-editable fields, goes straight to
 * OnPostResponded, which hides the keyboard and raises OnResponded. Subclasses raise ValueChanged
 * by invoking the protected ValueChangedHandler delegate.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Platform.Configuration;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Core.DataConversion;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using Android.Views.InputMethods;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    public abstract class BaseFieldControl : BaseContainerControl, IFieldContainerControl, IFocusableControl
    {
        /// <summary>
        /// Backing delegates for the public events below, kept protected so subclasses can invoke
        /// them directly.
        /// </summary>
        protected EventHandler ValueChangedHandler;
        protected EventHandler OnRespondedHandler;

        /// <summary>
        /// This allows a user to attach to a listener that occurs after the
        /// control has been responded to.
        /// </summary>
        public event EventHandler OnResponded
        {
            add { OnRespondedHandler += value; }
            remove { OnRespondedHandler -= value; }
        }

        /// <summary>
        /// This allows a user to attach to a listener that occurs whenever value 
        /// associated with the control changes.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add { ValueChangedHandler += value; }
            remove { ValueChangedHandler -= value; }
        }

        public bool IsPrimaryTitle { get; private set; }
        public bool IsPrimaryDate { get; private set; }

        protected abstract TFieldType GetValue<TFieldType>();

        protected abstract void SetValue<TFieldType>(TFieldType value);

        protected abstract string GetReadOnlyText();
        

        public BaseFieldControl(Context context, IContainer config)
            : base(context, config)
        {

        }


        protected override void OnReadOnlyStateChange()
        {
            // GetReadOnlyText is passed as a method group, not as an already computed string.
            ShowReadOnlyText(this, GetReadOnlyText);
        }

        /// <summary>
        /// Apply container configuration and set visibility
        /// </summary>
        /// <param name="configContext"></param>
        public override void ApplyConfiguration(IConfigurationContext configContext)
        {
            base.ApplyConfiguration(configContext);
            // Settings and the hook apply only when the config is an IFormField; any other config
            // gets only the base configuration.
            if (ContainerConfig is IFormField)
            {
                var config = ContainerConfig as IFormField;

                if (config.Settings != null)
                {
                    EvaluateContainerSettings(config.Settings, configContext);
                }

                OnConfigurationApplied(config, configContext);
            }
        }

        /// <summary>
        /// Check for common container setting and apply them
        /// </summary>
        /// <param name="settings"></param>
        protected virtual void EvaluateContainerSettings(IFormFieldSettings settings, IConfigurationContext configContext)
        {
            bool? isPrimaryTitle;
            // A setting that is present but null counts as false; a missing setting leaves the
            // property at its earlier value, false by default.
            if (settings.TryGetBooleanSettings("PrimaryTitle", configContext, out isPrimaryTitle))
            {
                IsPrimaryTitle = isPrimaryTitle.HasValue ? isPrimaryTitle.Value : false;
            }

            bool? isPrimaryDate;
            if (settings.TryGetBooleanSettings("PrimaryDate", configContext, out isPrimaryDate))
            {
                IsPrimaryDate = isPrimaryDate.HasValue ? isPrimaryDate.Value : false;
            }

        }

        /// <summary>
        /// Called after configuration has been applied.
        /// </summary>
        /// <param name="config">configuration</param>
        /// <param name="configContext">configuration context</param>
        protected virtual void OnConfigurationApplied(IFormField config, IConfigurationContext configContext)
        {

        }

        #region IValueProvider<TVariableType>
        /// <summary>
        /// The key a field's value is published under is its ContainerName; the explicit members
        /// below forward to protected ones that subclasses override.
        /// </summary>
        string IValueProvider.ValueKey
        {
            get { return GetValueKey(); }
        }

        protected string GetValueKey()
        {
            return this.ContainerName;
        }

        bool IValueProvider.Validate()
        {
            return Validate();
        }

        protected virtual bool Validate()
        {
            return this.IsValid();
        }

        TFieldType IValueProvider.GetValue<TFieldType>()
        {
            return GetValue<TFieldType>();
        }

        void IValueProvider.SetValue<TFieldType>(TFieldType value)
        {
            SetValue(value);
        }

        #endregion

        /// <summary>
        /// The null test runs on the value already converted to TVariableType: binding IsNull
        /// returns that test as a TVariableType, and any other binding returns the value itself.
        /// </summary>
        public virtual TVariableType GetExpressionValue<TVariableType>(string binding)
        {
            TVariableType value = GetValue<TVariableType>();
            switch (binding)
            {
                case "IsNull":
                    return DataConversionUtilities.FromBoolean<TVariableType>(value == null);
                default:
                    return value;
            }
        }

        void IFocusableControl.RequestFocus()
        {
            RequestControlFocus();
        }

        /// <summary>
        /// Does nothing by default; the date-time field overrides it to open its picker.
        /// </summary>
        protected virtual void RequestControlFocus()
        {
            
        }

        protected virtual void OnPostResponded()
        {
            // Hides the soft keyboard for this view's window, then toggles Focusable off and on:
            // turning it off drops any focus the view holds, turning it back on lets it be focused
            // again.
            InputMethodManager manager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            manager.HideSoftInputFromWindow(this.WindowToken, HideSoftInputFlags.None);
            Focusable = false;
            Focusable = true;

            // Listeners run only after the keyboard is hidden and focus dropped.
            OnRespondedHandler?.Invoke(this, EventArgs.Empty);
        }

        public void Respond()
        {
            var containerControl = (IContainerControl)this;
            // A null Parent counts as visible, since null != false holds. A visible, editable
            // field whose parent is hidden skips focus and goes straight to OnPostResponded, so
            // OnResponded is still raised.
            if ((containerControl.Visible && containerControl.Parent?.Visible != false) && containerControl.Editable)
            {
                //Respond to the user navigating us
                RequestControlFocus();
            }
            else
            {
                OnPostResponded();
            }
        }
    }
}
