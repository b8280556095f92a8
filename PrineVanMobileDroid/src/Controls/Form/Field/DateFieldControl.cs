/*
 * Date-only variant of BaseDateTimeFieldControl. Tapping the date box opens a date picker fragment
 * seeded with SelectedDateTime, and the picked date is raised through DateTimeSelected.
 */
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Fragments.Form.Field;
using Android.Support.V4.App;
using IContainer = PrineVan.Platform.Configuration.Forms.IContainer;
using Context = Android.Content.Context;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    public class DateFieldControl : BaseDateTimeFieldControl
    {
        public DateFieldControl(Context context, IContainer config) : base(context, config)
        {
            // Only the date part is collected; no time is asked for.
            IncludeDate = true;
            IncludeTime = false;
        }

        protected override void OnDateTextBoxClicked()
        {
            DateFieldDialogFragment.NewInstance(
                    date =>
                    {
                        DateTimeSelected?.Invoke(this, new DateTimeEventArgs(date));
                    },
                    SelectedDateTime).Show(Activity.SupportFragmentManager, DateFieldDialogFragment.TAG);
        }
    }
}
