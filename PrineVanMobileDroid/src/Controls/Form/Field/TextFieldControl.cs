/*
 * A free-text form field built on BaseFieldControl that holds its value in an EditText. Settings
 * can make it a link field, which switches to a read-only view once it holds text, or limit it to
 * a number of decimal places through an input filter. A configured length installs a length
 * filter. The value is reported through ValueChangedHandler when the box loses focus, and an
 * editor Send or Done action reports the field as answered.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Droid.Controls.Widget;
using IContainer = PrineVan.Platform.Configuration.Forms.IContainer;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    #region Text Field Control

    public class TextFieldControl : BaseFieldControl
    {
        protected EditText TextBox { get; set; }
        /// <summary>
        /// Set only by the TextLink setting. When true, the box is swapped for read-only text as
        /// soon as it holds a value.
        /// </summary>
        protected bool ReadOnlyWhenValueProvided { get; private set; }

        /// <summary>
        /// Empty text reads as null, so GetValue and GetReadOnlyText treat an empty box as no
        /// value.
        /// </summary>
        protected string SelectedText
        {
            get
            {
                return string.IsNullOrEmpty(TextBox.Text) ? null : TextBox.Text;
            }
            set
            {
                TextBox.Text = value;
            }
        }

        public TextFieldControl(Context context, IContainer config) : base(context, config)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            TextBox = new FormEditText(Context);
            TextBox.SetBackgroundColor(new Android.Graphics.Color(Android.Resource.Color.Transparent));
            TextBox.FocusChange += TextBox_FocusChange;
            TextBox.EditorAction += TextBox_EditorAction;
            TextBox.Gravity = GravityFlags.Top | GravityFlags.Left;
            // Default keyboard: plain text with sentence capitals and autocorrect. The TextLink
            // setting or SetTextInputType can replace it.
            TextBox.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagAutoCorrect;
            AddView(TextBox);
        }

        private void SetFieldReadOnly()
        {
            // The edit box is hidden rather than removed, and a read-only view holding the current
            // text is added after it.
            TextBox.SetVisible(false, true);

            var readOnlyTextView = new FormReadOnlyTextView(Context);
            readOnlyTextView.Text = SelectedText;

            if (ReadOnlyWhenValueProvided)
            {
                readOnlyTextView.LinksEnabled = true;
            }

            AddView(readOnlyTextView);
        }

        private void TextBox_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Other editor actions stay unhandled, so the keyboard's default behaviour runs for
            // them.
            e.Handled = false;
            if (e.ActionId == ImeAction.Send || e.ActionId == ImeAction.Done)
            {
                OnPostResponded();
                e.Handled = true;
            }
        }

        private void TextBox_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Only focus loss is handled. It may switch a link field to read-only, and then it
            // raises the value change even when the text did not change.
            if (!e.HasFocus)
            {
                if (ReadOnlyWhenValueProvided && !string.IsNullOrEmpty(SelectedText))
                {
                    SetFieldReadOnly();
                }

                ValueChangedHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void EvaluateContainerSettings(IFormFieldSettings settings, PrineVan.Platform.Configuration.IConfigurationContext configContext)
        {
            base.EvaluateContainerSettings(settings, configContext);

            var textLink = false;
            // TextLink counts only when it parses as the boolean true; any other text leaves the
            // field editable.
            if (settings.TryGetTextSetting("TextLink", configContext, out string textLinkSetting) && bool.TryParse(textLinkSetting, out textLink) && textLink)
            {
                // Replaces the default input type with an email-address keyboard.
                TextBox.InputType = InputTypes.ClassText | InputTypes.TextVariationWebEmailAddress;
                ReadOnlyWhenValueProvided = true;

                // A value already present when settings arrive goes read-only at once; otherwise
                // the switch waits for the first focus loss with text.
                if (!string.IsNullOrEmpty(SelectedText))
                {
                    SetFieldReadOnly();
                }
            }

            var decimalPlaces = 0;
            // A negative or unparsable DecimalPlaces adds no filter, and 0 allows whole numbers
            // only.
            if (settings.TryGetTextSetting("DecimalPlaces", configContext, out string decimalPlacesSetting) && int.TryParse(decimalPlacesSetting, out decimalPlaces) && decimalPlaces >= 0)
            {
                // SetFilters installs a fresh array, replacing any filter set on the box before.
                TextBox.SetFilters(new IInputFilter[] { new DecimalsFilter(decimalPlaces) });
            }
        }

        /// <summary>
        /// Input filter that accepts an edit only if the resulting text still parses as a decimal
        /// with at most maxDigits places.
        /// </summary>
        private class DecimalsFilter : Java.Lang.Object, IInputFilter
        {
            int maxDigits;

            public DecimalsFilter(int maxDigits)
            {
                this.maxDigits = maxDigits;
            }

            public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                var newChars = source.ToString();
                var existingChars = dest.ToString();
                // Builds the text as it would be after the edit: the range dstart..dend of the
                // current text is replaced by source[start..end]. For example, typing "5" after
                // "1.2" gives "1.25".
                var newFullString = existingChars.Remove(dstart, dend - dstart).Insert(dstart, newChars.Substring(start, end - start));

                //Check if new string is not a number; deleting down to an empty string is let through
                if (!decimal.TryParse(newFullString, out var newDecimalNumber) && newFullString.Length > 0)
                {
                    // Returning the replaced text keeps the box unchanged, so an edit that gives
                    // no number is refused; this includes typing a lone "-".
                    return new Java.Lang.String(existingChars.Substring(dstart, dend - dstart));
                }

                //Check if string has enough decimal places 
                if (decimal.Round(newDecimalNumber, System.Math.Min(maxDigits, 28)) == newDecimalNumber)
                {
                    // Null tells Android to accept the edit as typed. With maxDigits 2, "1.25"
                    // rounds to itself and passes, while "1.257" rounds to 1.26, differs, and is
                    // refused below. An empty result reaches here as 0 and is accepted. Places are
                    // capped at 28, the most decimal.Round allows.
                    return null;
                }
                return new Java.Lang.String(existingChars.Substring(dstart, dend - dstart));
            }
        }

        protected override void OnConfigurationApplied(IFormField config, PrineVan.Platform.Configuration.IConfigurationContext configContext)
        {
            base.OnConfigurationApplied(config, configContext);

            if (config.Settings != null)
            {
                // A configured Length replaces the whole filter array, so whichever of this filter
                // and the decimal filter is set last is the only one in force.
                if (config.Settings.Length != null)
                {
                    TextBox.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(config.Settings.Length.Value) });
                }
            }
        }

        /// <summary>
        /// Fluent setter. Before OnCreate has built TextBox it does nothing but still returns the
        /// control.
        /// </summary>
        public TextFieldControl SetTextInputType(InputTypes types)
        {
            if (TextBox != null)
            {
                TextBox.InputType = types;
            }
            return this;
        }

        protected override TFieldType GetValue<TFieldType>()
        {
            // Through SelectedText, empty text reaches the converter as null.
            return DataConversionUtilities.FromText(SelectedText, default(TFieldType));
        }

        protected override void SetValue<TFieldType>(TFieldType value)
        {
            // ToText gets null as its fallback, so a value that yields no text leaves the box
            // empty.
            SelectedText = value.ToText(null);
        }

        protected override string GetReadOnlyText()
        {
            return SelectedText;
        }

        protected override void ApplyCustomPadding(SimplePadding simplePadding)
        {
            FormEditText.ChangePadding(Context, TextBox, simplePadding);
        }

        protected override void RequestControlFocus()
        {
            TextBox.RequestFocus();
            // After focusing the box, the soft keyboard is requested explicitly for it.
            InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(TextBox, 0);
        }
    }

    #endregion
}
