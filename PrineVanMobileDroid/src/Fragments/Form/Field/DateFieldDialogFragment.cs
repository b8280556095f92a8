/*
 * Shows a date picker dialog and passes the chosen date to a callback supplied by the caller.
 * NewInstance stores the callback and the starting date on the fragment. OnCreateDialog builds the
 * picker from that date. The picker reports back through OnDateSet, which converts Android's
 * zero-based month and then invokes the callback.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using System;

namespace PrineVan.Mobile.Droid.Fragments.Form.Field
{ 
    public class DateFieldDialogFragment : Android.Support.V4.App.DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        #region Static Member(s)
        public static readonly string TAG = "X:" + typeof( DateFieldDialogFragment ).Name.ToUpper();
        #endregion

        #region Static Methods
        /// <summary>
        /// If no initial date is given, the picker starts at the current local date and time when
        /// the fragment is created.
        /// </summary>
        public static DateFieldDialogFragment NewInstance( Action<DateTime> onDateSelected, DateTime? initalDate = null )
        {
            return new DateFieldDialogFragment()
            {
                DateSelectedHandler = onDateSelected,
                DefaultDate = initalDate.HasValue ? initalDate.Value : DateTime.Now
            };
        }
        #endregion

        #region Private Member(s)
        /// <summary>
        /// This no-op default applies only when the fragment is built without NewInstance.
        /// </summary>
        private Action<DateTime> DateSelectedHandler = new Action<DateTime>(a => { });
        protected DateTime DefaultDate;       // default is to show today's date
        #endregion

        #region DialogFragment overrides
        public override Dialog OnCreateDialog( Bundle savedInstanceState )
        {                      
            // DatePickerDialog counts months from 0 to 11, so December (Month 12) is passed as 11.
            DatePickerDialog datePicker = new DatePickerDialog( Activity, this, DefaultDate.Year, DefaultDate.Month - 1, DefaultDate.Day );

            if ( Build.VERSION.SdkInt < BuildVersionCodes.Lollipop )
            {
                datePicker.Window.SetBackgroundDrawableResource( Android.Resource.Color.Transparent );
            }

            return datePicker;
        }
        #endregion
        #region IOnDateSetListener
        public void OnDateSet( DatePicker view, int year, int monthOfYear, int dayOfMonth )
        {       
            // Undoes the month shift, so picker month 0 becomes January (1). The resulting
            // DateTime has a time of midnight.
            DateTime selectedDate = new DateTime( year, monthOfYear + 1, dayOfMonth );
            DateSelectedHandler(selectedDate);
        }
        #endregion
    }
}
