/*
 * Date-and-time variant of BaseDateTimeFieldControl that collects its value in two steps: a date
 * picker, then a time picker, both seeded with SelectedDateTime.
 */
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Fragments.Form.Field;
using Android.Support.V4.App;
using IContainer = PrineVan.Platform.Configuration.Forms.IContainer;
using Context = Android.Content.Context;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    public class DateTimeFieldControl : BaseDateTimeFieldControl
    {
        public DateTimeFieldControl(Context context, IContainer config) : base(context, config)
        {
            IncludeDate = true;
            IncludeTime = true;
        }

        protected override void OnDateTextBoxClicked()
        {
            DateFieldDialogFragment.NewInstance(
                    date =>
                    {
                        // The time picker is shown only from the date callback, so it appears only
                        // after a date has been chosen.
                        TimeFieldDialogFragment.NewInstance(time =>
                        {
                            // Combines the picked date with just the time of day from the second
                            // picker, so DateTimeSelected is raised once, after both steps.
                            var updatedValue = GetCompositeNullableDateTime(date, time.TimeOfDay);
                            DateTimeSelected?.Invoke(this, new DateTimeEventArgs(updatedValue));
                        }, SelectedDateTime).Show(Activity.SupportFragmentManager, TimeFieldDialogFragment.TAG);
                    },
                    SelectedDateTime).Show(Activity.SupportFragmentManager, DateFieldDialogFragment.TAG);
        }
    }
}
