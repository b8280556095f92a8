/*
 * Schedules services to run repeatedly through the Android alarm manager, and can also stop them
 * or start one immediately. The first time a service class is scheduled, it is given a request
 * code, kept in a static map keyed by the type name. That code, together with an intent for the
 * class, identifies the pending intent behind its alarm. Scheduling is skipped when such a pending
 * intent already exists. Unscheduling cancels both the alarm and the pending intent, so the class
 * can be scheduled again.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Core.Service;

namespace PrineVan.Mobile.Droid.Services
{
	public class ServiceScheduler : BaseServiceScheduler
    {
		#region Member(s)
		/// <summary>
		/// The last request code handed out. It is shared by every scheduler instance, so the first
		/// service gets 1 and the second gets 2.
		/// </summary>
		private static int RequestCodeCount;
		#endregion

		#region Constructor(s)
		public ServiceScheduler()
		{
			// The map is static and created only once, so a new scheduler keeps the codes handed
			// out earlier.
			if ( ServiceRequestCodeMapping == null )
            {
				ServiceRequestCodeMapping = new Dictionary<string, int>();
			}
		}
		#endregion

		#region Private Properties
		private static IDictionary<string, int> ServiceRequestCodeMapping { get; set; }
		#endregion

		#region BaseServiceScheduler Overrides
		public override void ScheduleService( IService service, TimeSpan interval )
        {
			Type serviceType = service.GetType();
			int requestCode = 0;

			string serviceKey = serviceType.ToString();
			if ( ServiceRequestCodeMapping.ContainsKey( serviceKey ) )
			{
				requestCode = ServiceRequestCodeMapping[ serviceKey ];
			}
			else
			{
				// For example, scheduling service A and then B gives A code 1 and B code 2;
				// scheduling A again reuses code 1.
				requestCode = ++RequestCodeCount;
				ServiceRequestCodeMapping[ serviceKey ] = requestCode;
            }

			// The intent names only the service class, so two schedulers for the same class
			// resolve to the same pending intent.
			Intent serviceIntent = new Intent( Android.App.Application.Context, serviceType );

			ScheduleService( serviceIntent, interval, requestCode );
        }

		public override void UnscheduleService( IService service )
		{
			Type serviceType = service.GetType();
			// A class that was never scheduled keeps code 0, so the cancel targets the pending
			// intent for code 0.
			int requestCode = 0;

			string serviceKey = serviceType.ToString();
			if ( ServiceRequestCodeMapping.ContainsKey( serviceKey ) )
			{
				requestCode = ServiceRequestCodeMapping[ serviceKey ];
			}
			
			Intent serviceIntent = new Intent( Android.App.Application.Context, serviceType );

			StopScheduledService( serviceIntent, requestCode );
		}
		#endregion

		#region Private
		private void ScheduleService( Intent serviceIntent, TimeSpan interval, int requestCode )
        {
            // Because of this check, a second schedule call with a different interval leaves the
            // existing alarm unchanged.
            if ( !IsServiceScheduled( serviceIntent, requestCode ) )
            {
                AlarmManager alarmMgr = (AlarmManager) Android.App.Application.Context.GetSystemService( Context.AlarmService );
                PendingIntent pendingIntent = PendingIntent.GetService( Android.App.Application.Context, requestCode, serviceIntent, PendingIntentFlags.UpdateCurrent );

				// A trigger time of 0 with RTC is already in the past, so the first run comes as
				// soon as the alarm manager allows. Later runs repeat at roughly the interval; for
				// example, 15 minutes is 900000 ms.
				alarmMgr.SetInexactRepeating(
					type: AlarmType.Rtc,
					triggerAtMillis: 0,
					intervalMillis: (long) interval.TotalMilliseconds,
					operation: pendingIntent
				);
            }
        }

		private void StopScheduledService( Intent serviceIntent, int requestCode )
		{
			AlarmManager alarmMgr = (AlarmManager) Android.App.Application.Context.GetSystemService( Context.AlarmService );
			// Uses the same intent and request code as scheduling did, so this resolves to the
			// pending intent the alarm was set with.
			PendingIntent pendingIntent = PendingIntent.GetService( Android.App.Application.Context, requestCode, serviceIntent, PendingIntentFlags.UpdateCurrent );
			alarmMgr.Cancel( pendingIntent );
			// The pending intent is cancelled too, so IsServiceScheduled no longer finds it.
			pendingIntent.Cancel();
		}

		private bool IsServiceScheduled( Intent serviceIntent, int requestCode )
		{
			// NoCreate returns null instead of creating a pending intent, so a non-null result
			// means a matching one already exists.
			return ( PendingIntent.GetService( Android.App.Application.Context, requestCode, serviceIntent, PendingIntentFlags.NoCreate ) != null );
		}
		#endregion

		#region IServiceScheduler
		public override void ImmediatelyRunServiceOnce( IService service )
		{
			Type serviceType = service.GetType();
			Intent serviceIntent = new Intent( Android.App.Application.Context, serviceType );
			// Starts the service directly, bypassing the alarm, with no request code or pending
			// intent.
			Android.App.Application.Context.StartService( serviceIntent );
		}
		#endregion
    }
}
