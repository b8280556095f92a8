/*
 * Supplies the Android side of single-sign-on contexts: connectivity, per-user settings and
 * properties, and a sync-information provider. Settings and properties are built on first use from
 * partner id and the stripped username, then cached on this instance regardless of later contexts.
 * Each sync-information request builds a new secure repository over the cached settings and the
 * current activity.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Security;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Droid.Application.Security;
using PrineVan.Mobile.Droid.Application.Setting;
using PrineVan.Mobile.Hub.Context;
using PrineVan.Mobile.Hub.Context.SyncInformation;

namespace PrineVan.Mobile.Droid.Application.Context
{
    public class AndroidSsoAuthApplicationContextImplementation : SsoAuthApplicationContextImplementationBase
    {
        private ISettingProvider settings;
        private IPropertyProvider properties;

        /// <summary>
        /// Virtual so a subclass can supply another application object to
        /// GetSyncInformationProvider.
        /// </summary>
        protected virtual AndroidApplication.VelocityApplication VelocityApplication
        {
            get { return AndroidApplication.VelocityApplication.Current; }
        }

        public override bool IsConnected
        {
            get
            {
                // A null current application yields false, because only a true result passes the
                // comparison.
                return AndroidApplication.VelocityApplication.Current?.IsConnected() == true;
            }
        }

        public override ISettingProvider GetSettings(SsoAuthApplicationContext context)
        {
            if (settings == null)
            {
                // Key format is partner id, a dot, then the username without the characters listed
                // in UnsafeCharacters.
                settings = new AndroidSettingProvider(string.Format("{0}.{1}", context.PartnerId, context.Username.Strip(AndroidApplication.UnsafeCharacters)));
            }

            return settings;
        }

        public override IPropertyProvider GetProperties(SsoAuthApplicationContext context)
        {
            if (properties == null)
            {
                // Shares the settings key, so a user's properties and settings sit side by side.
                properties = new AndroidPropertyProvider(string.Format("{0}.{1}", context.PartnerId, context.Username.Strip(AndroidApplication.UnsafeCharacters)));
            }

            return properties;
        }

        public override ISyncInformationProvider GetSyncInformationProvider(SsoAuthApplicationContext context)
        {
            // Built anew on every call, over the settings cached by GetSettings.
            return new SyncInformationProvider(
                new SecureSyncInformationDataRepository(
                    new AndroidSafeStorageProvider(VelocityApplication.CurrentActivity, GetSettings(context))));
        }
    }
}
