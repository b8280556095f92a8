/*
 * Provides a yes/no form field in two forms, and Create picks one from the field settings: an
 * on/off switch when a default value is configured, otherwise a non-editable text box that opens a
 * single-choice dialog. Both forms extend BaseFieldControl and work through its overrides.
 * OnCreate builds the widget, GetValue and SetValue convert between widget state and the requested
 * field type, GetReadOnlyText gives the display text, and ValueChangedHandler is raised on user
 * changes. The dialog form keeps a nullable selection, so "unanswered" stays distinct from "no".
 */
using System;
using Android.App;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Droid.Controls.Widget;
using IContainer = PrineVan.Platform.Configuration.Forms.IContainer;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    #region Boolean Field Control

    public class BooleanFieldControl
    {
        /// <summary>
        /// Returns the switch form only when settings exist and carry a non-null DefaultValue.
        /// Missing settings, or no default, give the dialog form, which can show an unanswered
        /// state.
        /// </summary>
        public static PrineVan.Mobile.Core.UI.Container.IFieldContainerControl Create(Context context, IContainer config)
        {
            var settings = config.GetSettings<IFormFieldSettings>();
            if (settings != null && settings.DefaultValue != null)
            {
                return new BooleanFieldToggleControl(context, config);
            }

            return new BooleanFieldDialogControl(context, config);
        }

        /// <summary>
        /// Switch-based field whose value is always true or false, never unanswered.
        /// </summary>
        private class BooleanFieldToggleControl : BaseFieldControl
        {
            protected Switch BooleanSwitch { get; set; }

            public BooleanFieldToggleControl(Context context, IContainer config) : base(context, config)
            {
            }

            protected override void OnCreate()
            {
                base.OnCreate();

                int paddingVertical = (int)Resources.GetDimension(2131099792);
                int paddingBottom = (int)Resources.GetDimension(2131099789);
                int paddingLeft = (int)Resources.GetDimension(2131099790);
                int paddingRight = (int)Resources.GetDimension(2131099791);

                BooleanSwitch = new Switch(Context);
                // The on and off labels come from string resources, and GetReadOnlyText reuses the
                // same two ids.
                BooleanSwitch.TextOn = Resources.GetString(2131427562);
                BooleanSwitch.TextOff = Resources.GetString(2131427491);

                BooleanSwitch.SetPadding(paddingLeft, paddingVertical, paddingRight, paddingBottom);

                AddView(BooleanSwitch);
            }

            protected override void OnConfigurationApplied(IFormField config, PrineVan.Platform.Configuration.IConfigurationContext configContext)
            {
                base.OnConfigurationApplied(config, configContext);

                // Raised once after configuration, so listeners see the switch's starting state
                // without any user action.
                ValueChangedHandler?.Invoke(this, new EventArgs());

                // Subscribed only here, so changes to Checked made before this point raise no
                // value-changed event.
                BooleanSwitch.CheckedChange += BooleanSwitch_CheckedChange;
            }

            protected override TFieldType GetValue<TFieldType>()
            {
                return DataConversionUtilities.FromBoolean(BooleanSwitch.Checked, default(TFieldType));
            }

            protected override void SetValue<TFieldType>(TFieldType value)
            {
                // ToBoolean is given false as its fallback, so a value it cannot read as a boolean
                // leaves the switch off.
                BooleanSwitch.Checked = value.ToBoolean(false);
            }

            protected override string GetReadOnlyText()
            {
                return BooleanSwitch.Checked ? Resources.GetString(2131427562) : Resources.GetString(2131427491);
            }

            protected override void RequestControlFocus()
            {
                base.RequestControlFocus();

                // After focusing the switch, OnPostResponded is called at once, without waiting
                // for a toggle.
                BooleanSwitch.RequestFocus();
                OnPostResponded();
            }

            private void BooleanSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                ValueChangedHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Dialog-based field: a non-editable text box shows the yes or no label, and tapping it
        /// opens a single-choice dialog that sets selectedValue.
        /// </summary>
        private class BooleanFieldDialogControl : BaseFieldControl
        {
            protected EditText TextBox { get; set; }

            /// <summary>
            /// Null means unanswered and shows an empty box; true and false show yesText and
            /// noText.
            /// </summary>
            private bool? selectedValue = null;
            private string yesText;
            private string noText;

            public BooleanFieldDialogControl(Context context, IContainer config) : base(context, config)
            {
                // Default labels from resources, which EvaluateContainerSettings can replace.
                yesText = Resources.GetString(2131427562);
                noText = Resources.GetString(2131427491);
            }

            protected override void EvaluateContainerSettings(IFormFieldSettings settings, PrineVan.Platform.Configuration.IConfigurationContext configContext)
            {
                base.EvaluateContainerSettings(settings, configContext);

                var updated = false;
                string yesTextSetting;
                string noTextSetting;

                // A setting replaces the label only when it is present, non-empty and different,
                // so an empty YesText keeps the resource text.
                if (settings.TryGetTextSetting("YesText", configContext, out yesTextSetting) && !string.IsNullOrEmpty(yesTextSetting) && yesText != yesTextSetting)
                {
                    yesText = yesTextSetting;
                    updated = true;
                }

                if (settings.TryGetTextSetting("NoText", configContext, out noTextSetting) && !string.IsNullOrEmpty(noTextSetting) && noText != noTextSetting)
                {
                    noText = noTextSetting;
                    updated = true;
                }

                // The box is refreshed only when a label changed. This uses TextBox, so OnCreate
                // must have run before settings are evaluated.
                if (updated)
                {
                    TextBox.Text = GetTextBasedOnSelection();
                }
            }

            protected override void OnCreate()
            {
                base.OnCreate();

                TextBox = new FormEditText(Context);
                TextBox.SetBackgroundColor(new Android.Graphics.Color(Android.Resource.Color.Transparent));
                AndroidControlUtility.AddClickableUserInterfaceFeedback(TextBox);
                // The box is not focusable and has no key listener, so the keyboard cannot edit
                // its text, but clicks still reach OnTextBoxClicked.
                TextBox.Focusable = false;
                TextBox.KeyListener = null;
                TextBox.Click += OnTextBoxClicked;
                TextBox.Gravity = GravityFlags.Top | GravityFlags.Left;

                AddView(TextBox);
            }

            protected override TFieldType GetValue<TFieldType>()
            {
                if (selectedValue.HasValue)
                {
                    return DataConversionUtilities.FromBoolean(selectedValue.Value, default(TFieldType));
                }
                // An unanswered field returns the type's default, such as null for a nullable or
                // reference type.
                return default(TFieldType);
            }

            protected override void ApplyCustomPadding(SimplePadding simplePadding)
            {
                FormEditText.ChangePadding(Context, TextBox, simplePadding);
            }

            protected override void SetValue<TFieldType>(TFieldType value)
            {
                if (value != null)
                {
                    // A non-null value goes through ToBoolean with false as the fallback; only
                    // null clears the selection.
                    selectedValue = value.ToBoolean(false);
                }
                else
                {
                    selectedValue = null;
                }

                TextBox.Text = GetTextBasedOnSelection();
            }

            protected override string GetReadOnlyText()
            {
                return GetTextBasedOnSelection();
            }

            protected override void RequestControlFocus()
            {
                base.RequestControlFocus();

                // A focus request opens the dialog directly, as if the box had been tapped.
                OnTextBoxClicked(this, EventArgs.Empty);
            }

            private void OnTextBoxClicked(object sender, EventArgs eventArg)
            {
                // Maps true to row 0 and false to row 1. Null maps to -1, so no row is
                // preselected.
                int selectedIndex = selectedValue.HasValue ? selectedValue.Value == true ? 0 : 1 : -1;

                string[] items = { yesText, noText };

                Android.App.AlertDialog dialog = new AlertDialog.Builder(Context)
                    .SetTitle(ContainerTitle)
                    .SetSingleChoiceItems(items, selectedIndex, (obj, ev) =>
                    {
                        // Tapping a row only updates this captured local; nothing is committed
                        // until the positive button is pressed.
                        selectedIndex = ev.Which;
                    })
                    .SetPositiveButton(2131427496, (obj, ev) =>
                    {
                        // If no row was ever picked, selectedIndex is still -1 and the value stays
                        // null. Even then, the positive button still raises the change event and
                        // calls OnPostResponded.
                        selectedValue = selectedIndex == 0 ? true : selectedIndex == 1 ? false : selectedValue;
                        TextBox.Text = GetTextBasedOnSelection();
                        ValueChangedHandler?.Invoke(this, eventArg);
                        OnPostResponded();
                    })
                    .SetNegativeButton(2131427333, (obj, ev) =>
                    {
                    })
                    .Create();

                dialog?.Show();
            }

            private string GetTextBasedOnSelection()
            {
                if (!selectedValue.HasValue)
                {
                    return string.Empty;
                }

                return selectedValue.Value ? yesText : noText;
            }
        }
    }

    #endregion
}
