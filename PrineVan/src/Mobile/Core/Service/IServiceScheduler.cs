using System;

namespace PrineVan.Mobile.Core.Service
{
    /// <summary>
    /// Always is zero, so it is the default condition.
    /// </summary>
    public enum ServiceScheduleCondition
    {
        Always = 0,
        Running,
        Ready,

        /// <summary>
        /// A flag apart from the others, so that it combines with Ready.
        /// </summary>
        NotReady = 4,

        /// <summary>
        /// Services bound to an applied context run while the application is ready.
        /// </summary>
        Context = Ready
    }

    public interface IServiceScheduler
    {
        /// <summary>
        /// The interval sets how often the job runs while the condition is scheduled.
        /// </summary>
        void RegisterService(IService service, ServiceScheduleCondition scheduleType, TimeSpan interval);

        void ScheduleServices(ServiceScheduleCondition scheduleTypes);

        void UnscheduleServices(ServiceScheduleCondition scheduleTypes);

        /// <summary>
        /// Runs the job once, outside the registered interval.
        /// </summary>
        void ImmediatelyRunServiceOnce(IService service);
    }
}
