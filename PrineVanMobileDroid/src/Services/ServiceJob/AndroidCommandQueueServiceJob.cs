/*
 * Wraps the core command queue job so that a record sync receiver listens for local
 * CommandSucceeded broadcasts for the length of one run. PerformJob registers the receiver with
 * the local broadcast manager, runs the wrapped job, and unregisters the receiver in a finally
 * block. Notifications are therefore posted only for commands that succeed during this run.
 */
using Android.Content;
using Android.Support.V4.Content;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Service.Job;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;

namespace PrineVan.Mobile.Droid.Services.ServiceJob
{
    #region AndroidCommandQueueServiceJob
    class AndroidCommandQueueServiceJob : IServiceJob
    {
        #region Constructor(s)
        public AndroidCommandQueueServiceJob( CommandQueueServiceJob job )
        {
            this.job = job;
        }
        #endregion

        #region IServiceJob
        public void PerformJob( IApplication application )
        {
            // The application context is used because the job runs from a service, not from an
            // activity.
            Context context = Android.App.Application.Context;
            BroadcastReceiver recordSyncBroadcastReceiver = null;
            LocalBroadcastManager broadcastManager = null;
            
            try
            {
                broadcastManager = LocalBroadcastManager.GetInstance( context );

				recordSyncBroadcastReceiver = new RecordSyncBroadcastReceiver();
                IntentFilter recordSyncBroadcastFilter = new IntentFilter( "CommandSucceeded" );
                recordSyncBroadcastFilter.Priority = -1000;
				broadcastManager.RegisterReceiver( recordSyncBroadcastReceiver, recordSyncBroadcastFilter );

				// The receiver stays registered for the whole of this call, including any
				// exception the job throws.
				job.PerformJob( application );
			}
			finally
			{
                // These null checks let cleanup run safely even if getting the manager or creating
                // the receiver failed before registration.
                if ( broadcastManager != null
                    && recordSyncBroadcastReceiver != null
                )
                {
					broadcastManager.UnregisterReceiver( recordSyncBroadcastReceiver );
                }
			}
        }
        #endregion

        #region Private Member(s)
        private CommandQueueServiceJob job;
        #endregion
    }
    #endregion
}
