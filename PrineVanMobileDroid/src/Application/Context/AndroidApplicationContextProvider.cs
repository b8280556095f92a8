using System;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Preferences;

using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Hub.Context;

namespace PrineVan.Mobile.Droid.Application.Context
{
    /// <summary>
    /// Retrieve & persist the application context to a location accessible across the app
    /// </summary>
    public class AndroidApplicationContextProvider : IApplicationContextProvider
    {
        /// <summary>
        /// Share preferences key storing the active mode of authentication
        /// </summary>
        public const string CONTEXTKEY_AUTHMODE = "AuthMode";

        /// <summary>
        /// Share preferences key storing the active partner identifier
        /// </summary>
        public const string CONTEXTKEY_PARTNERID = "PartnerId";

        /// <summary>
        /// Share preferences key storing the active username
        /// </summary>
        public const string CONTEXTKEY_USERNAME = "Username";

        /// <summary>
        /// Share preferences key storing the current authentication token
        /// </summary>
        public const string CONTEXTKEY_TOKEN = "Token";

        /// <summary>
        /// Share preferences key storing the time of authentication
        /// </summary>
        public const string CONTEXTKEY_ISSUED = "Issued";

        /// <summary>
        /// Share preferences key storing the time of authentication expiration
        /// </summary>
        public const string CONTEXTKEY_EXPIRES = "Expires";

        /// <summary>
        /// Share preferences key storing the user identifier which requested authentication
        /// </summary>
        public const string CONTEXTKEY_UID = "UserIdentifier";

        /// <summary>
        /// Load the application context
        /// </summary>
        /// <returns>Application context if one is successfully retrieved; null otherwise</returns>
        public IApplicationContext Load()
        {
            IApplicationContext context = null;

            // Reads the same default shared preferences that Persist and ClearToken write.
            var preferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

            string authMode = preferences.GetString(CONTEXTKEY_AUTHMODE, null);
            string partnerId = preferences.GetString(CONTEXTKEY_PARTNERID, null);
            string username = preferences.GetString(CONTEXTKEY_USERNAME, null);
            string token = preferences.GetString(CONTEXTKEY_TOKEN, null);
            string issued = preferences.GetString(CONTEXTKEY_ISSUED, null);
            string expires = preferences.GetString(CONTEXTKEY_EXPIRES, null);
            string uid = preferences.GetString(CONTEXTKEY_UID, null);

            PersistenceData data = null;

            // A session is restored only when both partner and username are present; without them
            // Load returns null.
            if (!string.IsNullOrEmpty(partnerId) && !string.IsNullOrEmpty(username))
            {
                // Dates are parsed with the invariant culture to match how Persist writes them; a
                // malformed value throws here instead of giving null.
                data = new PersistenceData
                {
                    PartnerId = partnerId,
                    Username = username,
                    Token = token,

                    Issued = !string.IsNullOrEmpty(issued) ? DateTime.Parse(issued, CultureInfo.InvariantCulture) : null,
                    Expires = !string.IsNullOrEmpty(expires) ? DateTime.Parse(expires, CultureInfo.InvariantCulture) : null,
                    UserIdentifier = !string.IsNullOrEmpty(uid) ? new Guid(uid) : null
                };
            }

            if (data != null)
            {
                AuthenticationMode mode;
                // A missing or unknown auth mode falls back to Forms.
                if (string.IsNullOrEmpty(authMode) || !Enum.TryParse(authMode, out mode))
                {
                    mode = AuthenticationMode.Forms;
                }

                // A mode parsed from the string but not listed below leaves the context null.
                switch (mode)
                {
                    case AuthenticationMode.Forms:
                        context = new FormsAuthApplicationContext(new AndroidFormsAuthApplicationContextImplementation(), data);
                        break;

                    case AuthenticationMode.Sso:
                        context = new SsoAuthApplicationContext(new AndroidSsoAuthApplicationContextImplementation(), data);
                        break;
                }

            }

            return context;
        }

        /// <summary>
        /// Persist application context
        /// </summary>
        /// <param name="context"></param>
        public void Persist(IApplicationContext context)
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            var editor = preferences.Edit();

            // Contexts that do not implement IPersistedContext are ignored and the stored values
            // stay as they are.
            if (context is IPersistedContext)
            {
                var data = ((IPersistedContext)context).GetPersistenceData();

                editor.PutString(CONTEXTKEY_AUTHMODE, data.AuthenticationMode.ToString());
                editor.PutString(CONTEXTKEY_PARTNERID, data.PartnerId);
                editor.PutString(CONTEXTKEY_USERNAME, data.Username);
                editor.PutString(CONTEXTKEY_TOKEN, data.Token);

                // Null values clear the key, so a session without dates or identifier does not
                // keep stale ones.
                editor.PutString(CONTEXTKEY_ISSUED, data.Issued.HasValue ? data.Issued.Value.ToString(CultureInfo.InvariantCulture) : null);
                editor.PutString(CONTEXTKEY_EXPIRES, data.Expires.HasValue ? data.Expires.Value.ToString(CultureInfo.InvariantCulture) : null);
                editor.PutString(CONTEXTKEY_UID, data.UserIdentifier.HasValue ? data.UserIdentifier.ToString() : null);

                // Apply writes asynchronously; the values are visible in memory right away.
                editor.Apply();
            }
        }

        /// <summary>
        /// Removes only the token; partner and username stay, so Load still rebuilds a context
        /// without a token.
        /// </summary>
        public static void ClearToken()
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            var editor = preferences.Edit();

            editor.PutString(CONTEXTKEY_TOKEN, null);

            editor.Apply();
        }
    }
}
