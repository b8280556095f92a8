/*
 * Sends the app to a named screen or reopens a record's form on a given tab. Screen names map to
 * activity types; the application is unlocked, the target is started as a new task, and the
 * current activity is finished. Reloading starts the form activity with the record id and tab name
 * as extras. It uses the context passed at construction for intents, and the application's current
 * activity for starting and finishing.
 */
using System;
using Android.Content;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Activities;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Droid.Controls
{
    public class AndroidRedirectProvider : IRedirectProvider
    {
        /// <summary>
        /// Virtual so that a subclass can supply a different application instance.
        /// </summary>
        protected virtual VelocityApplication VelocityApplication
        {
            get 
            {
                return VelocityApplication.Current;
            }
        }

        protected Context Context
        {
            get;
            private set;
        }

        public AndroidRedirectProvider(Context context)
        {
            this.Context = context;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "My Template" opens the settings screen just as
        /// "Settings" does.
        /// </summary>
        public void RedirectToScreen(string screenIdentifier)
        {
            Type nextType = null;
            switch (screenIdentifier)
            {
                case "Home":
                    nextType = typeof(HomeActivity);
                    break;
                case "History":
                    nextType = typeof(HistoryActivity);
                    break;
                case "Settings":
                    nextType = typeof(SettingsActivity);
                    break;
                case "More":
                    nextType = typeof(MoreActivity);
                    break;
                case "My Template":
                    nextType = typeof(SettingsActivity);
                    break;
                case "Support":
                    nextType = typeof(ContactActivity);
                    break;
                case "Feedback":
                    nextType = typeof(FeedbackActivity);
                    break;
            }

            // An unknown identifier starts nothing, but the current activity below is still
            // finished.
            if(nextType != null)
            {
                VelocityApplication.Unlock();
                var clearIntent = new Intent(Context, nextType);
                // NewTask lets the activity start from a context that is not itself an activity.
                clearIntent.AddFlags(ActivityFlags.NewTask);
                Context.StartActivity(clearIntent);
            }


            // Finishes the activity that was on screen so the user does not return to it with
            // Back.
            if (VelocityApplication.CurrentActivity != null)
            {
                VelocityApplication.CurrentActivity.Finish();
            }
        }

        /// <summary>
        /// Does nothing for a null record. Unlike RedirectToScreen, it does not finish the current
        /// activity.
        /// </summary>
        public void ReloadToTab(RecordEntity record, string tabName)
        {
            if (record != null)
            {
                var intent = new Intent(Context, typeof(FormActivity));

                intent.PutExtra("RecordId", record.RecordId);
                intent.PutExtra("TargetTab", tabName);

                // Starts from the current activity rather than Context, so no NewTask flag is
                // needed.
                VelocityApplication.CurrentActivity.StartActivity(intent);
            }
        }
    }
}
