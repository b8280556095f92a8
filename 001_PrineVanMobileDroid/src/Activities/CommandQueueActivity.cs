#region Namespace Header
using Android.App;
using PrineVan.Mobile.Droid.Application;
#endregion
namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(SettingsActivity),
              Label = "@string/Diagnostic_CommandQueue_Text",
              Theme = "@style/PrineVan.Home",
              NoHistory = true)]
    public partial class CommandQueueActivity : BaseActivity
    {
        #region Public Properties
        /// <summary>
        /// "new" hides a constant with the same name in the base class; ActivityKey is what
        /// identifies this screen.
        /// </summary>
        public new const string ACTIVITY_KEY = "CommandQueueActivity";

        protected override string ActivityKey
        {
            get
            {
                return ACTIVITY_KEY;
            }
        }
        #endregion
    }
}
