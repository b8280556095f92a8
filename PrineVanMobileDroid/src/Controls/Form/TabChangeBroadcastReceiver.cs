using Android.Content;

namespace PrineVan.Mobile.Droid.Controls.Form
{
    /// <summary>
    /// Turns navigation broadcasts into page changes on the form it was created for.
    /// </summary>
    public class TabChangeBroadcastReceiver : BroadcastReceiver
    {
        #region Protected Fields

        /// <summary>
        /// A reference to the form layout container.
        /// </summary>
        protected IUserInterfacePager UserInterfacePager;

        #endregion // Protected Fields


        #region Constructor

        /// <summary>
        /// The pager receives every navigation broadcast this receiver handles.
        /// </summary>
        public TabChangeBroadcastReceiver(IUserInterfacePager userInterfacePager) : base()
        {
            UserInterfacePager = userInterfacePager;
        }

        #endregion // Constructor


        #region Overrides

        /// <summary>
        /// Invoked when this receiver receives an Intent broadcast.
        /// </summary>
        /// <param name="context">The <see cref="Android.Content.Context"/> in which the receiver is running.</param>
        /// <param name="intent">The <see cref="Android.Content.Intent"/> being received.</param>
        public override void OnReceive(Context context, Intent intent)
        {
            // Only the change action uses the extra; it holds the name of the page to show.
            string sourceIdentifier = intent.GetStringExtra("MessageContent");

            switch (intent.Action)
            {
                case "FormUserInterfaceChange":
                    // A null or empty page name is ignored. An unknown name does nothing, because
                    // DisplayChildContainer checks the tab mapping.
                    if (!string.IsNullOrEmpty(sourceIdentifier))
                    {
                        UserInterfacePager.ShowUserInterface(sourceIdentifier);
                    }
                    break;

                case "FormUserInterfaceShowNext":
                    UserInterfacePager.ShowNextUserInterfacePage();
                    break;

                case "FormUserInterfaceShowPrevious":
                    // Unknown actions fall through the switch and are ignored.
                    UserInterfacePager.ShowPreviousUserInterfacePage();
                    break;
            }
        }

        #endregion // Overrides
    }
}
