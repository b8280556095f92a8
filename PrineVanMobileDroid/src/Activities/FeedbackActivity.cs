/*
 * Feedback version of the contact screen, with three fixed subjects and the Feedback category. It
 * keeps the base default of not requiring a connection, so messages are saved and queued offline.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity( ParentActivity = typeof(MoreActivity), Label = "@string/Feedback_Text" )]
    public class FeedbackActivity : BaseContactActivity
    {
        public const string ACTIVITY_KEY = "FeedbackActivity";

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        /// <summary>
        /// Builds a new array on each read, always in the same order, which keeps Subject_Click's
        /// index matched to the dialog rows.
        /// </summary>
        protected override IEnumerable<string> SubjectOptions {
            get {
                return new []
                {
                    Resources.GetString(Resource.String.FeedbackActivity_SubjectGeneral),
                    Resources.GetString(Resource.String.FeedbackActivity_SubjectPerformance),
                    Resources.GetString(Resource.String.FeedbackActivity_SubjectAccessibility)
                };
            }
        }

        protected override string Category { get { return "Feedback"; } }
        protected override string SubmitEventTitle { get { return "Feedback Submitted"; } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Initial default text hints
            BodyTextView.Hint = Resources.GetString(Resource.String.FeedbackActivity_HintBodyPlaceholder);
        }
    }
}
