/*
 * Routes service registration and scheduling through one static, replaceable scheduler.
 * DefaultScheduler falls back to the no-op EmptyServiceScheduler when none is set. In that case
 * the static methods read the backing field instead and skip every call.
 */
using System;

namespace PrineVan.Mobile.Core.Service
{
    public static class ApplicationServiceScheduler
    {
        private static IServiceScheduler defaultScheduler;

        #region Properties
        
        public static IServiceScheduler DefaultScheduler
        {
            get
            {
                return defaultScheduler ?? EmptyServiceScheduler.Instance;
            }
            set { defaultScheduler = value; }
        }
        #endregion

        #region IServiceScheduler Members

        /// <summary>
        /// Registrations made before DefaultScheduler is assigned are dropped, not replayed, so the
        /// scheduler must be set before services register.
        /// </summary>
        public static void RegisterService(IService service, ServiceScheduleCondition scheduleType, TimeSpan interval)
        {
            if (defaultScheduler != null)
            {
                defaultScheduler.RegisterService(service, scheduleType, interval);
            }
        }

        /// <summary>
        /// Passes the condition through unchanged; how combined flags are matched is decided by the
        /// scheduler.
        /// </summary>
        public static void ScheduleServices(ServiceScheduleCondition scheduleTypes)
        {
            if (defaultScheduler != null)
            {
                defaultScheduler.ScheduleServices(scheduleTypes);
            }
        }

        public static void UnscheduleServices(ServiceScheduleCondition scheduleTypes)
        {
            if (defaultScheduler != null)
            {
                defaultScheduler.UnscheduleServices(scheduleTypes);
            }
        }

        public static void ImmediatelyRunServiceOnce(IService service)
        {
            if (defaultScheduler != null)
            {
                defaultScheduler.ImmediatelyRunServiceOnce(service);
            }
        }

        #endregion
    }
}
