// Stand-in for the Android framework: Android.Support.CustomTabs (browser tabs opened by the app).
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Support.CustomTabs
{
    public class CustomTabsCallback : Java.Lang.Object
    {
    }

    /// <summary>A connection to a browser's custom tabs service.</summary>
    public abstract class CustomTabsServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public abstract void OnCustomTabsServiceConnected(ComponentName name, CustomTabsClient client);

        public abstract void OnServiceDisconnected(ComponentName name);
    }

    /// <summary>A browser's custom tabs service.</summary>
    public class CustomTabsClient : Java.Lang.Object
    {
        internal CustomTabsClient(string packageName)
        {
            PackageName = packageName;
        }

        internal string PackageName { get; }

        /// <summary>Binds to the browser's service: the device's browser has one, and the connection hears of it on the main thread.</summary>
        public static bool BindCustomTabsService(Context context, string packageName, CustomTabsServiceConnection connection)
        {
            if (packageName != PackageManager.Browser)
            {
                return false;
            }
            MainThread.Post(() => connection.OnCustomTabsServiceConnected(new ComponentName(packageName, "CustomTabsService"), new CustomTabsClient(packageName)));
            return true;
        }

        public virtual CustomTabsSession NewSession(CustomTabsCallback callback)
        {
            return new CustomTabsSession(PackageName);
        }

        public virtual bool Warmup(long flags)
        {
            // Always false here, while the real client passes the warmup request to the browser's
            // service.
            return false;
        }
    }

    public sealed class CustomTabsSession : Java.Lang.Object
    {
        internal CustomTabsSession(string packageName)
        {
            PackageName = packageName;
        }

        internal string PackageName { get; }

        public bool MayLaunchUrl(Uri url, Bundle extras, IList<Bundle> otherLikelyBundles)
        {
            // Always false here, while the real session passes the hint to the browser.
            return false;
        }
    }

    /// <summary>A view intent for the session's browser; launching it starts that intent.</summary>
    public sealed class CustomTabsIntent : Java.Lang.Object
    {
        private readonly Intent intent;

        private CustomTabsIntent(Intent intent)
        {
            this.intent = intent;
        }

        public void LaunchUrl(Context context, Uri url)
        {
            intent.SetData(url);
            context.StartActivity(intent);
        }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Intent intent = new Intent(Intent.ActionView);

            public Builder(CustomTabsSession session)
            {
                if (session != null)
                {
                    intent.SetPackage(session.PackageName);
                }
            }

            public CustomTabsIntent Build()
            {
                return new CustomTabsIntent(intent);
            }

            /// <summary>
            /// Ignored here, while the real builder puts the title and toolbar settings on the
            /// intent as extras.
            /// </summary>
            public Builder SetShowTitle(bool showTitle)
            {
                return this;
            }

            public Builder SetToolbarColor(int color)
            {
                return this;
            }
        }
    }
}
