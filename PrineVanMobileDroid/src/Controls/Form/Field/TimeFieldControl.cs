/*
 * Time-only variant of BaseDateTimeFieldControl. Tapping opens a time picker fragment seeded with
 * SelectedDateTime, and the picked value is raised unchanged through DateTimeSelected.
 */
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Fragments.Form.Field;
using Android.Support.V4.App;
using IContainer = PrineVan.Platform.Configuration.Forms.IContainer;
using Context = Android.Content.Context;

namespace PrineVan.Mobile.Droid.Controls.Form.Field
{
    public class TimeFieldControl : BaseDateTimeFieldControl
    {
        public TimeFieldControl(Context context, IContainer config) : base(context, config)
        {
            // Only the time part is collected; no date is asked for.
            IncludeDate = false;
            IncludeTime = true;
        }

        protected override void OnDateTextBoxClicked()
        {
            TimeFieldDialogFragment.NewInstance(
                    time =>
                    {
                        DateTimeSelected?.Invoke(this, new DateTimeEventArgs(time));
                    },
                    SelectedDateTime).Show(Activity.SupportFragmentManager, TimeFieldDialogFragment.TAG);
        }
    }
}
