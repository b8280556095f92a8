/*
 * Provides a do-nothing scheduler, shared as one lazily created instance, which
 * ApplicationServiceScheduler.DefaultScheduler returns when no scheduler is set. Registrations are
 * discarded and scheduling calls have no effect.
 */
using System;

namespace PrineVan.Mobile.Core.Service
{
    public class EmptyServiceScheduler : IServiceScheduler
    {
        private static IServiceScheduler instance;

        #region Constructor

        private EmptyServiceScheduler()
        {
        }

        #endregion

        #region IServiceScheduler Members

        public void RegisterService(IService service, ServiceScheduleCondition scheduleType, TimeSpan interval)
        {
        }

        public void ScheduleServices(ServiceScheduleCondition scheduleTypes)
        {
        }

        public void UnscheduleServices(ServiceScheduleCondition scheduleTypes)
        {
        }

        /// <summary>
        /// The constructor is private, so only types nested in this class could derive from it and
        /// override this.
        /// </summary>
        public virtual void ImmediatelyRunServiceOnce(IService service)
        {
        }
        #endregion

        #region Singleton

        public static IServiceScheduler Instance
        {
            get
            {

                if (EmptyServiceScheduler.instance == null)
                {
                    EmptyServiceScheduler.instance = new EmptyServiceScheduler();
                }

                return EmptyServiceScheduler.instance;

            }
        }
        #endregion
    }
}
