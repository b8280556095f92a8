/*
 * Keeps a list of services and their intervals for each schedule condition, and leaves the actual
 * timer work to subclasses. RegisterService appends to the list for one condition.
 * ScheduleServices walks the list of that exact condition, marks each entry scheduled and calls
 * the abstract ScheduleService. UnscheduleServices walks every list whose condition shares a flag
 * with the argument and calls the abstract UnscheduleService. Services must be registered before
 * scheduling, since scheduling only sees entries already listed.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace PrineVan.Mobile.Core.Service
{
    public abstract class BaseServiceScheduler : IServiceScheduler
    {
        /// <summary>
        /// Time internval constants for some basic usages
        /// </summary>
        public static TimeSpan IntervalMinute = new TimeSpan(0, 1, 0); // 1 minute
        public static TimeSpan IntervalFiveMinutes = new TimeSpan(0, 5, 0); // 5 minutes
        public static TimeSpan IntervalFifteenMinutes = new TimeSpan(0, 15, 0); // 15 minutes
        public static TimeSpan IntervalHalfHour = new TimeSpan(0, 30, 0); // 30 minutes
        public static TimeSpan IntervalHour = new TimeSpan(1, 0, 0); // 1 hour
        public static TimeSpan IntervalHalfDay = new TimeSpan(12, 0, 0); // 12 hours
        public static TimeSpan IntervalDay = new TimeSpan(1, 0, 0, 0); // 1 day

        private Dictionary<ServiceScheduleCondition, IList<ScheduledService>> Services;

        #region Constructor

        public BaseServiceScheduler()
        {
            Services = new Dictionary<ServiceScheduleCondition, IList<ScheduledService>>();
        }

        #endregion

        #region IServiceScheduler Members

        public void RegisterService(IService service, ServiceScheduleCondition scheduleCondition, TimeSpan interval)
        {
            if (!Services.ContainsKey(scheduleCondition))
            {
                Services.Add(scheduleCondition, new List<ScheduledService>());
            }

            // There is no duplicate check, so registering a service twice under one condition
            // makes ScheduleServices call ScheduleService for it twice.
            Services[scheduleCondition].Add(new ScheduledService(service, interval));
        }

        public void ScheduleServices(ServiceScheduleCondition scheduleCondition)
        {
            // Looks up the exact key only, so a combined condition that was never registered as
            // such schedules nothing, unlike UnscheduleServices.
            if (Services.ContainsKey(scheduleCondition))
            {
                ScheduleServices(Services[scheduleCondition]);
            }
        }

        private void ScheduleServices(IList<ScheduledService> scheduledServices)
        {
            foreach (ScheduledService scheduledService in scheduledServices)
            {
                scheduledService.Scheduled = true;
                ScheduleService(scheduledService.Service, scheduledService.Interval);
            }
        }

        public abstract void ScheduleService(IService service, TimeSpan interval);

        public void UnscheduleServices(ServiceScheduleCondition scheduleCondition)
        {
            if (Services == null)
            {
                return;
            }

            // A combined condition (Ready | NotReady) unschedules the services of each of its flags.
            foreach (var condition in Services.Keys.Where(c => c == scheduleCondition || (c & scheduleCondition) != 0).ToList())
            {
                // With Ready registered and the argument Ready|NotReady, Ready & (Ready|NotReady)
                // is nonzero, so Ready's services are unscheduled. The equality test also covers a
                // zero-valued condition, for which the AND is always 0. The keys are copied with
                // ToList before this loop runs.
                UnscheduleServices(Services[condition]);
            }
        }

        private void UnscheduleServices(IList<ScheduledService> scheduledServices)
        {
            foreach (ScheduledService scheduledService in scheduledServices)
            {
                scheduledService.Scheduled = false;
                UnscheduleService(scheduledService.Service);
            }
        }

        public abstract void UnscheduleService(IService service);

        public abstract void ImmediatelyRunServiceOnce(IService service);

        #endregion

        /// <summary>
        /// Pairs a registered service with its interval; Scheduled records whether the last call
        /// for its condition was a schedule or an unschedule.
        /// </summary>
        private class ScheduledService
        {
            public IService Service;
            public TimeSpan Interval;
            public bool Scheduled;

            public ScheduledService(IService service, TimeSpan interval)
            {
                this.Service = service;
                this.Interval = interval;
            }
        }
    }
}
