/*
 * Declares a screen whose parent is SettingsActivity and which NoHistory keeps off the back stack;
 * the code here only reports its fixed key through ActivityKey.
 */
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
        /// The key returned by ActivityKey, which identifies this screen.
        /// </summary>
        public const string ACTIVITY_KEY = "CommandQueueActivity";

        /// <summary>
        /// Returns the constant rather than a name taken from the type, so the key stays the same
        /// if the class is renamed.
        /// </summary>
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
