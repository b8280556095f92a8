/*
 * Supplies the Android side of forms-authenticated contexts: connectivity, per-user settings and
 * properties, and a sync-information provider. Settings and properties are built on the first
 * request, keyed by partner id and username with unsafe characters stripped. They are then cached
 * for this instance's lifetime, whatever context is passed later. The sync-information provider is
 * rebuilt on each call but stores its data through the cached settings and the current activity.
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
    public class AndroidFormsAuthApplicationContextImplementation : FormsAuthApplicationContextImplementationBase
    {
        private ISettingProvider settings;
        private IPropertyProvider properties;

        /// <summary>
        /// Virtual so a subclass can supply another application object to the sync-information
        /// provider.
        /// </summary>
        protected virtual AndroidApplication.VelocityApplication VelocityApplication
        {
            get { return AndroidApplication.VelocityApplication.Current; }
        }

        public override bool IsConnected
        {
            get
            {
                // Comparing with true turns a missing application into false instead of null.
                return AndroidApplication.VelocityApplication.Current?.IsConnected() == true;
            }
        }
        public override ISettingProvider GetSettings(FormsAuthApplicationContext context)
        {
            if (settings == null)
            {
                // The key is the partner id, a dot, then the username with every character in
                // UnsafeCharacters removed.
                settings = new AndroidSettingProvider(string.Format("{0}.{1}", context.PartnerId, context.Username.Strip(AndroidApplication.UnsafeCharacters)));
            }

            return settings;
        }

        public override IPropertyProvider GetProperties(FormsAuthApplicationContext context)
        {
            if (properties == null)
            {
                // Uses the same key as the settings, so both stores belong to the same user.
                properties = new AndroidPropertyProvider(string.Format("{0}.{1}", context.PartnerId, context.Username.Strip(AndroidApplication.UnsafeCharacters)));
            }

            return properties;
        }

        public override ISyncInformationProvider GetSyncInformationProvider(FormsAuthApplicationContext context)
        {
            // A new chain is built on every call, but it stores its data through the cached
            // settings from GetSettings.
            return new SyncInformationProvider(
                    new SecureSyncInformationDataRepository(
                        new AndroidSafeStorageProvider(VelocityApplication.CurrentActivity, GetSettings(context))));
        }
    }
}
