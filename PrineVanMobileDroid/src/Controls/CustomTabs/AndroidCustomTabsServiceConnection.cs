/*
 * Finds which installed browser package can host Custom Tabs, and passes the Custom Tabs service
 * callbacks on as .NET events. The constructor picks the package once through
 * GetCustomTabsPackage, and CustomTabsSupported only reports whether that pick found one. When the
 * service connects, OnCustomTabsServiceConnected hands the CustomTabsClient to ServiceConnected
 * subscribers inside a ServiceConnectionClientEventArgs. A disconnect raises ServiceDisconnected
 * with no payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Runtime;
using Android.Support.CustomTabs;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Droid.Controls.CustomTabs
{
    public class AndroidCustomTabsServiceConnection : CustomTabsServiceConnection
    {
        /// <summary>
        /// True only when the constructor found a package; null and empty both read as unsupported.
        /// </summary>
        public bool CustomTabsSupported{ get { return !string.IsNullOrEmpty(CustomTabsPackage); } }
        public string CustomTabsPackage { get; private set; }
        /// <summary>
        /// Backing delegates for the explicit events below. They stay null until a handler is
        /// added, which is why both callbacks raise them with a null-conditional call.
        /// </summary>
        private EventHandler<ServiceConnectionClientEventArgs> serviceConnected;
        private EventHandler serviceDisconnected;

        private const string CUSTOMTAB_SERVICEACTION = "android.support.customtabs.action.CustomTabsService";
        private const string CUSTOMTAB_DEFAULTPACKAGE = "com.android.chrome";

        public AndroidCustomTabsServiceConnection(Context context)
        {
            // The package is resolved once, here, so this instance does not notice browsers
            // installed or removed afterwards.
            CustomTabsPackage = GetCustomTabsPackage(context);
        }

        public override void OnCustomTabsServiceConnected(ComponentName name, CustomTabsClient client)
        {
            serviceConnected?.Invoke(this, new ServiceConnectionClientEventArgs(client));
        }

        public override void OnServiceDisconnected(ComponentName name)
        {
            serviceDisconnected?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<ServiceConnectionClientEventArgs> ServiceConnected
        {
            add { serviceConnected += value; }
            remove { serviceConnected -= value; }
        }

        public event EventHandler ServiceDisconnected
        {
            add { serviceDisconnected += value; }
            remove { serviceDisconnected -= value; }
        }

        /// <summary>
        /// Starts from every activity that handles a VIEW intent for a web address, and keeps those
        /// whose package also exposes a service for the Custom Tabs action. A single match is
        /// returned as it is. With several matches, the device's default handler wins if it is
        /// among them, then the constant default package, then the first match in query order. For
        /// example, matches [A, B] with default handler B give B, and with default C and no
        /// constant package they give A. No match, or any exception, gives null.
        /// </summary>
        public static string GetCustomTabsPackage(Context context)
        {
            try
            {
                PackageManager pm = context.PackageManager;
                var serviceIntent = new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse("http://www.example.com"));
                // The default handler is read up front only to break ties when more than one
                // package qualifies.
                ResolveInfo defaultResolveInfo = pm.ResolveActivity(serviceIntent, 0);

                var resolvedActivityList = pm.QueryIntentActivities(serviceIntent, 0);
                IList<string> customTabPackages = new List<string>();
                foreach (ResolveInfo info in resolvedActivityList)
                {
                    // Entries without an activity or a package name are skipped, so they can never
                    // be chosen.
                    if (info != null && info.ActivityInfo != null && !string.IsNullOrEmpty(info.ActivityInfo.PackageName))
                    {
                        Intent customTabServiceIntent = new Intent();
                        customTabServiceIntent.SetAction(CUSTOMTAB_SERVICEACTION);
                        customTabServiceIntent.SetPackage(info.ActivityInfo.PackageName);

                        // A package qualifies only if a service in that same package answers the
                        // Custom Tabs action.
                        if (pm.ResolveService(customTabServiceIntent, 0) != null)
                        {
                            customTabPackages.Add(info.ActivityInfo.PackageName);
                        }
                    }
                }

                if (customTabPackages.Any())
                {
                    if (customTabPackages.Count == 1)
                    {
                        return customTabPackages[0];
                    }
                    else
                    {
                        if (defaultResolveInfo != null && defaultResolveInfo.ActivityInfo != null && !string.IsNullOrEmpty(defaultResolveInfo.ActivityInfo.PackageName) && customTabPackages.Contains(defaultResolveInfo.ActivityInfo.PackageName))
                        {
                            return defaultResolveInfo.ActivityInfo.PackageName;
                        }
                        else if (customTabPackages.Contains(CUSTOMTAB_DEFAULTPACKAGE))
                        {
                            return CUSTOMTAB_DEFAULTPACKAGE;
                        }
                        else if (customTabPackages.Count > 0)
                        {
                            return customTabPackages.FirstOrDefault();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is recorded and falls through to the null return, so callers see the
                // device as unsupported instead of getting an exception.
                ApplicationUsage.RecordError(e, "Error determine what browsers the device supports");
            }

            return null;
        }

        /// <summary>
        /// Carries the client from the connected callback to ServiceConnected subscribers.
        /// </summary>
        public class ServiceConnectionClientEventArgs : EventArgs
        {
            public CustomTabsClient Client { get; private set; }

            public ServiceConnectionClientEventArgs(CustomTabsClient client)
            {
                this.Client = client;
            }
        }
    }
}
