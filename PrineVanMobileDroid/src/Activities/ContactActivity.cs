/*
 * Technical-support version of the contact screen. It sets the TechnicalSupport category and event
 * title, requires a network connection before sending, and builds a sorted subject list from the
 * modules the configuration enables.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity( ParentActivity = typeof(MoreActivity), Label = "@string/Contact_Support_Text" )]
    public class ContactActivity : BaseContactActivity
    {
        public const string ACTIVITY_KEY = "ContactActivity";

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        // Only require sending as the user could have time-sensitive contact situations.
        protected override bool RequiresConnectionToSend { get { return true; } }

        /// <summary>
        /// Sorted on every read with the default string comparer, so the dialog and Subject_Click,
        /// which each enumerate it, see the same order.
        /// </summary>
        protected override IEnumerable<string> SubjectOptions {
            get {
                return GetSubjectOptionsRaw().OrderBy(s => s);
            }
        }
        /// <summary>
        /// Other always appears. Each module option is added only when HasModule reports that
        /// module, so with no modules enabled the list holds only Other.
        /// </summary>
        IEnumerable<string> GetSubjectOptionsRaw()
        {
            yield return Resources.GetString(Resource.String.ContactActivity_OptionOther);

            if (ApplicationConfigurationUtilities.HasModule(ApplicationModules.CorrectiveActions))
                yield return Resources.GetString(Resource.String.ContactActivity_OptionCorrectiveActions);

            if (ApplicationConfigurationUtilities.HasModule(ApplicationModules.EHSAudits))
                yield return Resources.GetString(Resource.String.ContactActivity_OptionEHSAudits);

            if (ApplicationConfigurationUtilities.HasModule(ApplicationModules.SiteInspections))
                yield return Resources.GetString(Resource.String.ContactActivity_OptionSiteInspections);
        }

        protected override string Category { get { return "TechnicalSupport"; } }
        protected override string SubmitEventTitle { get { return "TechnicalSupport Request Submitted"; } }

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            // Initial default text hints
            BodyTextView.Hint = Resources.GetString(Resource.String.ContactActivity_HintBody);
        }
    }
}
