/*
 * Shows a time picker dialog and returns the picked hour and minute to a callback supplied by the
 * caller, as a DateTime. NewInstance stores the callback and the starting time. OnCreateDialog
 * opens the picker at that hour and minute in 12-hour mode. OnTimeSet places the picked time on
 * today's date before invoking the callback.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using System;

namespace PrineVan.Mobile.Droid.Fragments.Form.Field
{ 
    public class TimeFieldDialogFragment : Android.Support.V4.App.DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        #region Static Member(s)
        public static readonly string TAG = "X:" + typeof( TimeFieldDialogFragment ).Name.ToUpper();
        #endregion

        #region Static Methods
        /// <summary>
        /// If no initial time is given, the picker starts at the current hour and minute when the
        /// fragment is created.
        /// </summary>
        public static TimeFieldDialogFragment NewInstance( Action<DateTime> onTimeSelected, DateTime? initalTime = null )
        {
            return new TimeFieldDialogFragment()
            {
                TimeSelectedHandler = onTimeSelected,
                DefaultTime = initalTime.HasValue ? initalTime.Value : DateTime.Now
            };
        }
        #endregion

        #region Private Member(s)
        private Action<DateTime> TimeSelectedHandler = new Action<DateTime>(a => { });
        protected DateTime DefaultTime;       // default is to show today's date
        #endregion

        #region DialogFragment overrides
        public override Dialog OnCreateDialog( Bundle savedInstanceState )
        {                      
            // The final false asks for a 12-hour clock with AM/PM. Only the Hour and Minute of
            // DefaultTime are used; its date is ignored.
            TimePickerDialog timePicker = new TimePickerDialog(Activity, this, DefaultTime.Hour, DefaultTime.Minute, false);

            if ( Build.VERSION.SdkInt < BuildVersionCodes.Lollipop )
            {
                timePicker.Window.SetBackgroundDrawableResource( Android.Resource.Color.Transparent );
            }
            else
            {
                // On Lollipop and later, the dialog title is cleared and the window background is
                // left unchanged.
                timePicker.SetTitle(string.Empty);
            }

            return timePicker;
        }
        #endregion
        #region IOnTimeSetListener
        public void OnTimeSet( TimePicker view, int hourOfDay, int minute )
        {       
            // The date comes from the moment the user confirms, not from DefaultTime. Picking
            // 14:30 gives today at 14:30:00.
            DateTime currentDateTime = DateTime.Now;
            DateTime selectedTime = new DateTime( currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, hourOfDay, minute, 0 );
            TimeSelectedHandler( selectedTime );
        }
        #endregion
    }
}
