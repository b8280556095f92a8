/*
 * Base for form fields that show a date, a time or both in a read-only text box and collect the
 * value through a picker that a subclass opens. A tap on the box, or a focus request, clears the
 * activity's focus, subscribes the internal selection handler and calls OnDateTextBoxClicked. When
 * a subclass invokes DateTimeSelected, the handler stores the value, which rewrites the box text,
 * then finishes the response and raises ValueChanged for non-null values. GetValue and SetValue
 * convert between the stored nullable DateTime and the caller's type.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Support.V4.Content;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Controls.Widget;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DataConversion;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    /// <summary>
    /// Abstract class for a date time field control
    /// </summary>
    public abstract class BaseDateTimeFieldControl : BaseFieldControl
    {
        private DateTime? selectedDateTime;

        /// <summary>
        /// Protected delegate that subclasses invoke with a DateTimeEventArgs once a value is
        /// picked; the private event below only adds and removes handlers on it.
        /// </summary>
        protected EventHandler<DateTimeEventArgs> DateTimeSelected;

        private event EventHandler<DateTimeEventArgs> dateTimeSelected
        {
            add { DateTimeSelected += value; }
            remove { DateTimeSelected -= value; }
        }

        protected EditText TextBox { get; set; }

        protected virtual VelocityApplication VelocityApplication => VelocityApplication.Current;

        /// <summary>
        /// Whether the control include the date choosing logic
        /// </summary>
        protected virtual bool IncludeDate { get; set; }

        /// <summary>
        /// Whether the control include the time choosing logic
        /// </summary>
        protected virtual bool IncludeTime { get; set; }

        /// <summary>
        /// The setter also rewrites TextBox.Text, so the box must already exist from OnCreate;
        /// assigning a value earlier would dereference a null TextBox.
        /// </summary>
        protected DateTime? SelectedDateTime
        {
            get { return selectedDateTime; }
            private set
            {
                selectedDateTime = value;
                TextBox.Text = GetDateTimeText();
            }
        }

        public BaseDateTimeFieldControl(Context context, IContainer config) : base(context, config)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // With focus disabled and no key listener the keyboard cannot edit the box; only the
            // Click handler leads to a new value.
            TextBox = new FormEditText(Context);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(TextBox);
            TextBox.Focusable = false;
            TextBox.KeyListener = null;
            TextBox.Click += DateTextBox_Clicked;
            AddView(TextBox);
        }

        protected override TFieldType GetValue<TFieldType>()
        {
            return DataConversionUtilities.FromDateTime<TFieldType>(SelectedDateTime);
        }

        protected override void SetValue<TFieldType>(TFieldType value)
        {
            // Goes through the property setter so the displayed text follows the new value.
            SelectedDateTime = DataConversionUtilities.ToDateTime<TFieldType>(value);
        }

        protected override string GetReadOnlyText()
        {
            return GetDateTimeText();
        }

        protected override void ApplyCustomPadding(SimplePadding simplePadding)
        {
            FormEditText.ChangePadding(this.Context, TextBox, simplePadding);
        }

        protected override void RequestControlFocus()
        {
            base.RequestControlFocus();

            // Opens the picker when the form navigates to this field, just as a tap would.
            DateTextBox_Clicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Date text box clicked event listener. Clears focus and activate approprite date/time pickers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTextBox_Clicked(object sender, EventArgs e)
        {
            // Without an Activity nothing happens: no handler is subscribed and no picker opens.
            if (Activity != null)
            {
                if (Activity.CurrentFocus != null)
                {
                    // Clear the focus
                    Activity.CurrentFocus.ClearFocus();
                }

                // The handler is removed before it is added, so it stays subscribed only once
                // however many times a picker is opened.
                dateTimeSelected -= BaseDateTimeFieldControl_DateTimeSelected;
                dateTimeSelected += BaseDateTimeFieldControl_DateTimeSelected;

                OnDateTextBoxClicked();
            }
        }

        protected abstract void OnDateTextBoxClicked();

        /// <summary>
        /// DateTime Selected event listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDateTimeFieldControl_DateTimeSelected(object sender, DateTimeEventArgs e)
        {
            // The value is stored, and the text updated, before the response is finished; a null
            // selection still finishes the response but raises no ValueChanged.
            SelectedDateTime = e.SelectedDateTime;

            OnPostResponded();

            if (SelectedDateTime != null)
            {
                ValueChangedHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps only the date part of date and adds time, or one second when time is null: a date
        /// at 14:30 with time 09:15 gives 09:15 on that day, with time null 00:00:01 on that day,
        /// and a null date gives null whatever the time.
        /// </summary>
        public static DateTime? GetCompositeNullableDateTime(DateTime? date, TimeSpan? time)
        {
            if (date.HasValue)
            {
                //Get the nullable datetime value from the given date and time values
                return date.Value.Date.Add(time.HasValue ? time.Value : new TimeSpan(0, 0, 0, 1));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the SelectedDateTime as a formatted string
        /// </summary>
        /// <returns></returns>
        private string GetDateTimeText()
        {
            string dateTimeValue = null;

            if (selectedDateTime != null)
            {
                string selectedDateTimeStr = null;
                // Both flags use FormatDateTime and a single flag uses its own formatter; with
                // neither flag set the text stays null even when a value is stored.
                if (IncludeDate && IncludeTime)
                {
                    selectedDateTimeStr = VelocityApplication.FormatDateTime(selectedDateTime);
                }
                else if (IncludeDate)
                {
                    selectedDateTimeStr = VelocityApplication.FormatDate(selectedDateTime);
                }
                else if (IncludeTime)
                {
                    selectedDateTimeStr = VelocityApplication.FormatTime(selectedDateTime);
                }

                dateTimeValue = selectedDateTimeStr;
            }

            return dateTimeValue;
        }

        /// <summary>
        /// Carries the picked value, which may be null, from a subclass's picker to the selection
        /// handler.
        /// </summary>
        protected class DateTimeEventArgs : EventArgs
        {
            public DateTime? SelectedDateTime { get; private set; }

            public DateTimeEventArgs(DateTime? dateTime)
            {
                SelectedDateTime = dateTime;
            }
        }
    }
}
