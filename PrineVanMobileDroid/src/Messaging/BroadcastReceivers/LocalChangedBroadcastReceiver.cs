/*
 * Handles the system locale-changed broadcast by invalidating the application's configuration when
 * one exists; nothing else is done with the intent or context.
 */
using Android.App;
using Android.Content;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Messaging.BroadcastReceivers
{
    /// <summary>
    /// A locale change marks the configuration invalid so text tied to the language is rebuilt.
    /// </summary>
    [ BroadcastReceiver ]
    [ IntentFilter( new[] { Android.Content.Intent.ActionLocaleChanged }, Priority = 1000 ) ]
    public class LocalChangedBroadcastReceiver : BroadcastReceiver
    {
        #region Protected
        // Virtual so a subclass can return a different application instance than the shared
        // Current one.
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        #endregion

        #region BroadcastReceiver overrides
        public override void OnReceive( Context context, Intent intent )
        {
            // A null configuration leaves nothing to invalidate, and the check avoids a null
            // dereference on the next line.
            if ( VelocityApplication.Configuration != null )
            {
                VelocityApplication.Configuration.Invalidate();
            }
        }
        #endregion
    }
}
