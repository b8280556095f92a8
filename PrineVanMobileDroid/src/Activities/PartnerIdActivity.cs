/*
 * Collects a partner ID, resolves the partner's mobile endpoint on a background thread, and sends
 * the user to the forms or SSO login screen that the endpoint's authentication mode calls for. The
 * launching intent can ask for a login error toast or a mandatory-upgrade dialog on arrival. The
 * Login button and the keyboard Next action both start SetPartnerId through Task.Run. The
 * isLoggingIn flag stops a second start until the running attempt clears it, which happens on
 * every exit path of SetPartnerId and also in OnResume. A successful lookup saves the partner ID
 * and the endpoint URL to settings.
 */
#region NamespaceHeader
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using PrineVan.Mobile.Droid.Application;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Context.Endpoint;
using PrineVan.Mobile.Hub.Context.Endpoint;
using static PrineVan.Mobile.Hub.Hub;
using PrineVan.Mobile.Core.Usage;
#endregion

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Theme = "@style/PrineVan.Login")]
    public class PartnerIdActivity : BaseActivity, IApplicationSetupActivity
    {
        #region Constant Declarations
        public static class Extras
        {
            /// <summary>
            /// Extra key for a mandatory upgrade; OnCreate checks for this same string literal.
            /// </summary>
            public const string UpgradeRequired = "UpgradeRequired";
        }
        #endregion

        #region Public Properties
        public const string ACTIVITY_KEY = "PartnerIdActivity";

        protected override string ActivityKey
        {
            get
            {
                return ACTIVITY_KEY;
            }
        }
        #endregion

        #region Private Fields
        private EditText textboxPartnerID;
        private Button buttonLogin;
        /// <summary>
        /// Set on the UI thread just before Task.Run, and cleared again by SetPartnerId or
        /// OnResume.
        /// </summary>
        private bool isLoggingIn;
        private View ProgressBarView;
        #endregion

        #region Event Handlers
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PartnerID);

            LinearLayout layout = FindViewById<LinearLayout>(Resource.Id.PartnerID_Layout);
            textboxPartnerID = FindViewById<EditText>(Resource.Id.PartnerID_Textbox);
            buttonLogin = FindViewById<Button>(Resource.Id.PartnerID_LoginButton);
            ProgressBarView = FindViewById(Resource.Id.PartnerID_ProgressBar);

            // Touching anywhere on the layout focuses the text box, which fires
            // textboxPartnerID_FocusChange and brings up the keyboard.
            layout.Touch += delegate { textboxPartnerID.RequestFocus(); };
            textboxPartnerID.FocusChange += textboxPartnerID_FocusChange;
            textboxPartnerID.EditorAction += textboxPartnerID_EditorAction;
            buttonLogin.Click += buttonLogin_Click;

            if (Intent.Extras != null)
            {
                // The error toast appears only when the "Error" extra is true. A missing
                // "ErrorCode" extra stays Unspecified, which shows the generic error text.
                if (Intent.Extras.ContainsKey("Error") && Intent.Extras.GetBoolean("Error"))
                {
                    AndroidErrorCode errorCode = AndroidErrorCode.Unspecified;
                    if (Intent.Extras.ContainsKey("ErrorCode"))
                    {
                        errorCode = (AndroidErrorCode)Intent.Extras.GetInt("ErrorCode");
                    }
                    DisplayLoginErrorMessage(errorCode);
                }
                if (Intent.Extras.ContainsKey("UpgradeRequired") && Intent.Extras.GetBoolean("UpgradeRequired"))
                {
                    UserActions.RecordApplicationEvent("Mandatory Upgrade Message Displayed");
                    // The dialog cannot be cancelled, so the user has to choose: Yes opens the
                    // store through MandatoryUpgradeAlert_YesClick, and No only closes the dialog.
                    new AlertDialog.Builder(this).SetTitle(Resource.String.MandatoryUpgrade_Title)
                        .SetMessage(Resource.String.MandatoryUpgrade_Message)
                        .SetPositiveButton(Resource.String.Yes, MandatoryUpgradeAlert_YesClick)
                        .SetNegativeButton(Resource.String.No, (sender, e) => { })
                        .SetCancelable(false)
                        .Show();
                }
            }

            // Prefills the text box with the partner ID saved by the last successful lookup.
            DataBindInternal();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // If the application navigated to this activity when login failed on SsoLoginActivity.
            if (VelocityApplication.LastCreatedActivityKey == SsoLoginActivity.ACTIVITY_KEY)
            {
                DisplayLoginErrorMessage();
            }

            // Ensure that any login state is idle when the activity is resumed.
            RunOnUiThread(new Action(() =>
            {
                // Hides the progress bar and clears the flag, so returning from a login screen
                // leaves the screen ready for a new attempt.
                ProgressBarView.SetVisible(false, true);
                isLoggingIn = false;
            }));
        }
        // Auto launch keyboard, so user don't have to tap input field to input.
        private void textboxPartnerID_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Show soft Keyboard by force.
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                // Forced mode shows the keyboard even when the focus did not come from a direct
                // tap on the field.
                imm.ShowSoftInput((View)sender, ShowFlags.Forced);
            }
        }
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // Taps while an attempt is in progress are ignored.
            if (!isLoggingIn)
            {
                // Hiding keyboard on click.
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(buttonLogin.WindowToken, HideSoftInputFlags.None);

                isLoggingIn = true;
                // The endpoint lookup runs off the UI thread, so every UI change inside
                // SetPartnerId has to go through RunOnUiThread.
                Task.Run(new Action(() =>
                {
                    SetPartnerId();
                }));
            }
        }
        private void textboxPartnerID_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Next action is consumed; any other editor action is left unhandled so it
            // gets its default behaviour.
            e.Handled = false;
            if (e.ActionId == ImeAction.Next)
            {
                if (!isLoggingIn)
                {
                    // Hiding keyboard on click.
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(textboxPartnerID.WindowToken, HideSoftInputFlags.None);

                    isLoggingIn = true;
                    Task.Run(new Action(() =>
                    {
                        SetPartnerId();
                    }));
                }
                e.Handled = true;
            }
        }
        #endregion

        #region Private Methods
        private void DataBindInternal()
        {
            // When the application or its settings are null, the text box keeps whatever text the
            // layout gave it.
            ISettingProvider settings = VelocityApplication?.Settings;
            if (settings != null)
            {
                textboxPartnerID.Text = settings.GetTextValue("LastPartnerID");
            }
        }

        private void SetPartnerId()
        {
            // With no connection, the method shows a toast and returns before it reads the input
            // or shows the progress bar.
            if (!VelocityApplication.IsConnected())
            {
                RunOnUiThread(new Action(() =>
                {
                    Toast.MakeText(this, Resource.String.Login_NoWifi, ToastLength.Long).Show();
                }));
                isLoggingIn = false;
                return;
            }

            // An empty partner ID stops here with its own message, so no lookup is made with a
            // blank ID.
            if (string.IsNullOrEmpty(textboxPartnerID.Text))
            {
                RunOnUiThread(new Action(() =>
                {
                    Toast.MakeText(this, Resource.String.PartnerID_NeedPartnerId, ToastLength.Long).Show();
                }));
                isLoggingIn = false;
                return;
            }

            RunOnUiThread(new Action(() =>
            {
                ProgressBarView.SetVisible(true, true);
            }));

            string partnerId = textboxPartnerID.Text;
            bool validatedPartner = false;
            // The EndpointUrl setting is read before the built-in endpoint, in case we are testing.
            string endpointUrl = VelocityApplication.Settings?.GetTextValue("EndpointUrl");
            // A saved EndpointUrl that is non-empty takes precedence; otherwise the built-in
            // address is used.
            RemoteMobileEndpointProvider remoteEndpointProvider = new RemoteMobileEndpointProvider(true, !string.IsNullOrEmpty(endpointUrl) ? endpointUrl : "https://hub.example/mobile/api/", null);

            IMobileEndpoint localEndpoint;
            // If the lookup fails or returns no endpoint, validatedPartner stays false and the
            // flow ends with the invalid-ID toast.
            if (remoteEndpointProvider.TryGetMobileEndpoint(partnerId, out localEndpoint))
            {
                if (localEndpoint != null && !localEndpoint.UgradeRequired)
                {
                    // The shared client is pointed at the resolved base URL before any login
                    // screen starts.
                    Client.UpdateEndpoint(localEndpoint.BaseUrl);
                    validatedPartner = true;
                }
                else if (localEndpoint != null && localEndpoint.UgradeRequired)
                {
                    // An endpoint that requires an upgrade shows the same upgrade dialog as
                    // OnCreate, clears the flag and returns without saving anything.
                    RunOnUiThread(new Action(() =>
                    {
                        ProgressBarView.SetVisible(false, true);
                        new AlertDialog.Builder(this).SetTitle(Resource.String.MandatoryUpgrade_Title)
                        .SetMessage(Resource.String.MandatoryUpgrade_Message)
                        .SetPositiveButton(Resource.String.Yes, MandatoryUpgradeAlert_YesClick)
                        .SetNegativeButton(Resource.String.No, (sender, e) => { })
                        .SetCancelable(false)
                        .Show();
                    }));
                    isLoggingIn = false;
                    return;
                }

            }
			
			// The intent stays null unless the authentication mode maps to a screen. A federated
			// endpoint with no identity provider or no initiate URL, or any other mode, also ends
			// at the invalid-ID toast.
			Intent intent = null;

            if (validatedPartner && VelocityApplication.Settings != null)
            {
                VelocityApplication.Settings.SetTextValue("LastPartnerID", textboxPartnerID.Text);
                // Saving the resolved base URL under EndpointUrl means the next lookup is sent to
                // this endpoint instead of the built-in address.
                VelocityApplication.Settings.SetTextValue("EndpointUrl", localEndpoint.BaseUrl);

                AuthenticationMode? authMode;
                // A mode is used only when the endpoint has authentication data, the try-get
                // succeeds and the result has a value.
                if (localEndpoint.Authentication != null && localEndpoint.TryGetAuthenticationMode(out authMode) && authMode.HasValue)
                {
                    switch (authMode.Value)
                    {
                        case AuthenticationMode.Forms:
                            intent = new Intent(this, typeof(FormsLoginActivity));
                            break;
                        case AuthenticationMode.Federated:

                            IIdentityProvider identityProvider;
                            if (localEndpoint.TryGetPrimaryIdentityProvider(out identityProvider) && identityProvider != null &&
                                !string.IsNullOrEmpty(identityProvider.InitiateUrl))
                            {
                                intent = new Intent(this, typeof(SsoLoginActivity));
                                intent.PutExtra(SsoLoginActivity.Extras.InitiateUrl, identityProvider.InitiateUrl);
                            }
                            break;
                    }
                }
            }

            if (intent != null)
            {
                // The partner ID is added under the forms-login key for both the forms and the SSO
                // targets.
                intent.PutExtra(FormsLoginActivity.Extras.PartnerId, partnerId);
                // The progress bar is not hidden on this path; OnResume hides it when the user
                // returns.
                StartActivity(intent);
            }
            else
            {
                RunOnUiThread(new Action(() =>
                {
                    ProgressBarView.SetVisible(false, true);
                    Toast.MakeText(this, Resource.String.PartnerID_InvalidIdText, ToastLength.Long).Show();
                }));
            }

            // Cleared on both the success and the failure path, so the button works again
            // afterwards.
            isLoggingIn = false;
        }

        /// <summary>
        /// OnCreate passes the code from the intent extra, while OnResume uses the default, which
        /// shows the generic error text.
        /// </summary>
        private void DisplayLoginErrorMessage(AndroidErrorCode errorCode = AndroidErrorCode.Unspecified)
        {

            switch (errorCode)
            {
                case AndroidErrorCode.CustomTabsNotSupported:
                    Toast.MakeText(this, Resource.String.Login_CustomTabsNotSupportedMessage, ToastLength.Long).Show();
                    break;
                default:
                    Toast.MakeText(this, Resource.String.Login_ErrorOccurredText, ToastLength.Long).Show();
                    break;
            }
        }

        /// <summary>
        /// The Yes handler for both upgrade dialogs; it only calls OpenPlayStore.
        /// </summary>
        private void MandatoryUpgradeAlert_YesClick(object sender, DialogClickEventArgs args)
        {
            OpenPlayStore();
        }
        #endregion
    }
}
