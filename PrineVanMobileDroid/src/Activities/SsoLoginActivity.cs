/*
 * Runs single sign-on in a Custom Tabs browser and handles the redirect that comes back to the
 * app's own URI scheme. On a normal start it binds the Custom Tabs service and keeps InitiateUrl
 * as RequestUri. When the service connects, TryLaunchBrowser opens that URL and sets a pending
 * flag in application settings. The redirect starts this activity again with ActionView. It then
 * uses up the pending flag, reads identity and authtoken, and authenticates an
 * SsoAuthApplicationContext for the stored partner ID. Every failure goes to PartnerIdActivity
 * with an error code, and OnDestroy unbinds the service.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.CustomTabs;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid;
using PrineVan.Mobile.Droid.Application;
using PrineVan.Mobile.Droid.Application.Context;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.CustomTabs;
using PrineVan.Mobile.Hub.Context;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Theme = "@style/PrineVan.Login", NoHistory=true)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataSchemes = new[] { "com.prinevan.prinevan" })]
    public class SsoLoginActivity : BaseActivity, IApplicationSetupActivity
    {
        #region Variable

        // OnCreate reads this key with the literal "InitiateUrl" rather than this constant, so
        // renaming the constant alone changes nothing there.
        public static class Extras
        {
            /// <summary>
            /// The identity provider's URL that starts the sign-in.
            /// </summary>
            public const string InitiateUrl = "InitiateUrl";
        }

        public const string ACTIVITY_KEY = "SsoLoginActivity";
        // Application-settings key for a sign-in in progress. TryLaunchBrowser sets it to true and
        // TakeSsoRequest reads it and clears it. Because it is stored outside this instance, the
        // value lasts until the redirect is handled.
        private const string SSO_REQUEST_PENDING = "SsoRequestPending";
        private CustomTabsSession session;
        // True only after BindCustomTabsService has been called. It is checked and cleared in
        // UnbindServiceConnection, so UnbindService runs only for a service that was bound.
        bool isServiceBound;

        #endregion
        #region Propert

        // Filled from "LastPartnerID" in DataBindInternal and passed to SsoAuthApplicationContext.
        // It stays null when there are no settings.
        protected string PartnerId
        {
            get;
            private set;
        }

        protected Android.Net.Uri RequestUri
        {
            get;
            private set;
        }

        protected CustomTabsClient Client
        {
            get;
            private set;
        }

        protected AndroidCustomTabsServiceConnection ServiceConnection
        {
            get;
            private set;
        }

        // The session is created from Client only when first needed and then cached. It is dropped
        // whenever Client is null, so a session from a disconnected client is not reused.
        protected CustomTabsSession Session
        {
            get
            {
                if (Client == null)
                {
                    session = null;
                }
                else if (session == null)
                {
                    session = Client.NewSession(new CustomTabsCallback());
                }

                return session;
            }
        }

        // Set once the browser has opened, so a later ServiceConnected does not open it again.
        protected bool BrowserLaunched
        {
            get;
            private set;
        }

        protected override string ActivityKey
        {
            get { return ACTIVITY_KEY; }
        }

        #endregion

        #region Delegate
        #endregion

        #region Override

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SsoLoginActivity);
            // The partner ID is loaded before the redirect branch below uses it.
            DataBindInternal();

            BrowserLaunched = false;

            // Retrieve return information if it is available.
            var intent = Intent;
            string initiateUrl = null;

            // A redirect intent may carry no extras. In that case initiateUrl stays null.
            if (intent.Extras != null)
            {
                if (intent.Extras.ContainsKey("InitiateUrl"))
                {
                    initiateUrl = intent.Extras.GetString("InitiateUrl");
                }
            }

            // Retrieve redirect URI data if it exists
            if (intent.Action == Intent.ActionView)
            {
                Android.Net.Uri uri = intent.Data;

                if (uri != null)
                {
                    // Only the scheme, authority and path are logged. The query string, which
                    // carries identity and authtoken, is left out.
                    ApplicationUsage.Debug("SSO Login Redirect URI", uri.Scheme + "://" + uri.Authority + uri.Path);

                    // Validate that the request matches
                    if (uri.Scheme.Equals("com.prinevan.prinevan", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // See if there is an error parameter
                        var errorUrl = uri.GetQueryParameter("error");
                        // A non-empty "error" parameter, or a redirect for no sign-in that this app
                        // began, sends the user back to partner ID entry with a generic error code.
                        if (!TakeSsoRequest() || !string.IsNullOrEmpty(errorUrl))
                        {
                            // Handle error...
                            HandleError();
                        }
                        else
                        {
                            // Retrieve the identity and authtoken query parameters
                            var identity = uri.GetQueryParameter("identity");
                            var authtoken = uri.GetQueryParameter("authtoken");

                            // Both identity and authtoken are required. When authentication fails,
                            // no context is set and the error screen is shown.
                            if (!string.IsNullOrEmpty(identity) && !string.IsNullOrEmpty(authtoken))
                            {
                                // A new context is built for the partner ID loaded in
                                // DataBindInternal.
                                var context = new SsoAuthApplicationContext(new AndroidSsoAuthApplicationContextImplementation(), this.PartnerId);

                                // On success the context is set on the application, and this
                                // activity starts nothing else.
                                if (context.Authenticate(identity, authtoken))
                                {
                                    if (VelocityApplication != null)
                                    {
                                        VelocityApplication.SetContext(context);
                                    }
                                }
                                else
                                {
                                    HandleError();
                                }
                            }
                            else
                            {
                                // Both should exist...
                                HandleError();
                            }
                        }
                    }
                }
            }
            else
            {
                // Otherwise, attempt to launch to SSO login
                if (Client == null)
                {
                    // Binding is asynchronous, so the browser opens later in ServiceConnected.
                    // That handler reads the RequestUri that is set below.
                    BindServiceConnection();
                }
                
                // Custom Tabs support is required. Without it the error is CustomTabsNotSupported,
                // and a missing initiate URL gives the generic error.
                if (ServiceConnection != null && ServiceConnection.CustomTabsSupported)
                {
                    if (!string.IsNullOrEmpty(initiateUrl))
                    {
                        RequestUri = Android.Net.Uri.Parse(initiateUrl);
                    }
                    else
                    {
                        // Handle error...
                        HandleError();
                    }
                }
                else
                {
                    // Handle unsupported...
                    HandleError(AndroidErrorCode.CustomTabsNotSupported);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the handlers, calls UnbindService only if the service was bound, and clears
            // Client.
            UnbindServiceConnection();
        }

        #endregion

        #region Event
        #endregion

        #region Method

        private void DataBindInternal()
        {
            if (VelocityApplication != null)
            {
                ISettingProvider settings = VelocityApplication.Settings;
                if (settings != null)
                {
                    this.PartnerId = settings.GetTextValue("LastPartnerID");
                }
            }
        }

        protected void BindServiceConnection()
        {
            // The service is bound only when Custom Tabs are supported and a package is named.
            // Otherwise the handlers are never attached, ServiceConnected never fires, and
            // OnCreate's support check reports the error.
            ServiceConnection = new AndroidCustomTabsServiceConnection(this);

            if (ServiceConnection.CustomTabsSupported && !string.IsNullOrEmpty(ServiceConnection.CustomTabsPackage))
            {
                this.ServiceConnection.ServiceConnected += ServiceConnection_ServiceConnected;
                this.ServiceConnection.ServiceDisconnected += ServiceConnection_ServiceDisconnected;

                CustomTabsClient.BindCustomTabsService(
                    this,
                    this.ServiceConnection.CustomTabsPackage,
                    this.ServiceConnection);

                isServiceBound = true;
            }
        }

        /// <summary>
        /// Handles when the service is connected
        /// </summary>
        private void ServiceConnection_ServiceConnected(
            object sender,
            AndroidCustomTabsServiceConnection.ServiceConnectionClientEventArgs e)
        {
            // Client is stored before the launch, so TryLaunchBrowser can warm it up and create a
            // session.
            Client = e.Client;

            if (!BrowserLaunched)
            {
                if (!TryLaunchBrowser())
                {
                    // Handle error...
                    HandleError();
                }
            }
        }

        /// <summary>
        /// Handles when the service is disconnected
        /// </summary>
        private void ServiceConnection_ServiceDisconnected(object sender, EventArgs e)
        {
            Client = null;
        }

        protected void UnbindServiceConnection()
        {
            if (this.ServiceConnection != null)
            {
                this.ServiceConnection.ServiceConnected -= ServiceConnection_ServiceConnected;
                this.ServiceConnection.ServiceDisconnected -= ServiceConnection_ServiceDisconnected;

                if (isServiceBound)
                {
                    this.UnbindService(ServiceConnection);

                    isServiceBound = false;
                }

                Client = null;
            }
        }

        // Goes back to partner ID entry with Error set to true and the code as an int, Unspecified
        // by default. NewTask together with ClearTask replaces the whole task, so Back does not
        // return to this sign-in flow.
        private void HandleError(AndroidErrorCode errorCode = AndroidErrorCode.Unspecified)
        {
            Intent intent = new Intent(this, typeof(PartnerIdActivity));
            intent.PutExtra("Error", true);
            intent.PutExtra("ErrorCode", (int)errorCode);
            intent.SetFlags(ActivityFlags.NewTask);
            intent.AddFlags(ActivityFlags.ClearTask);

            StartActivity(intent);
        }

        /// <summary>
        /// True once for each sign-in that TryLaunchBrowser began, so a redirect that this app did
        /// not ask for, or one used already, is refused.
        /// </summary>
        private bool TakeSsoRequest()
        {
            bool pending;
            VelocityApplication.Settings.TryGetBooleanValue(SSO_REQUEST_PENDING, out pending);
            // The flag is cleared before returning, so each browser launch allows at most one
            // redirect. A second redirect finds false and goes to HandleError.
            VelocityApplication.Settings.SetBooleanValue(SSO_REQUEST_PENDING, false);
            return pending;
        }

        // Returns true without doing anything once the browser has opened. Warmup and MayLaunchUrl
        // run only when Client exists. The intent gets the accent toolbar colour and no title. Any
        // exception resets BrowserLaunched, is recorded, and returns false, which makes the caller
        // show the error screen.
        private bool TryLaunchBrowser()
        {
            try
            {
                if (!BrowserLaunched)
                {
                    if (Client != null)
                    {
                        // Initiate a warmup
                        this.Client.Warmup(0);
                        this.Session.MayLaunchUrl(this.RequestUri, null, null);
                    }

                    CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder(Session);
                    builder.SetToolbarColor(ContextCompat.GetColor(this, Resource.Color.AccentColor));
                    builder.SetShowTitle(false);

                    CustomTabsIntent intent = builder.Build();
                    intent.LaunchUrl(this, RequestUri);

                    BrowserLaunched = true;
                    // The pending flag is set only after LaunchUrl returns without throwing. A
                    // failed launch therefore leaves no request that a redirect could use.
                    VelocityApplication.Settings.SetBooleanValue(SSO_REQUEST_PENDING, true);
                }
            }
            catch (Exception ex)
            {
                BrowserLaunched = false;

                ApplicationUsage.RecordError(ex, "Failed to launch browser");
                return false;
            }

            return true;
        }

        #endregion
    }
}
