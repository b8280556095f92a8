/*
 * Common base for background services that each run one job per incoming intent. A subclass
 * supplies a name for logging and a factory for its job. OnHandleIntent logs the start, creates
 * the job on first use through the Job property, runs it only when the application is ready and
 * has a context, and logs the finish. Any exception is recorded as an error and does not escape
 * the service.
 */
using Android.Content;
using Android.App;
using PrineVan.Mobile.Core.Service;
using PrineVan.Mobile.Core.Service.Job;
using PrineVan.Mobile.Core.Usage;
using System;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Services
{
    /// <summary>
    /// This is our base class for all services. This should allow us to
    /// tap into the lifecycle of the service while getting a common code
    /// base in the barn, so to speak.
    /// </summary>
    public abstract class BaseIntentService : IntentService, IService
    {
        #region Private Member(s)
        /// <summary>
        /// Created on first access to Job and reused afterwards for as long as this service
        /// instance lives.
        /// </summary>
        private IServiceJob job;
        #endregion

        #region Protected Properties
        protected abstract string ServiceName { get; }
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        #endregion

        #region Protected
        protected abstract IServiceJob CreateJob();
        #endregion

        #region Base Overrides
        protected override void OnHandleIntent( Intent intent )
        {
            try
            {
                ApplicationUsage.Debug( "Started " + ServiceName );

                // When the application is not ready, the job is skipped for this intent, but the
                // finish message is still logged.
                if ( Job != null
                    && IsReadyToPerformJob()
                )
                {
                    Job.PerformJob( VelocityApplication );
                }

                ApplicationUsage.Debug( "Finished " + ServiceName );
            }
            catch ( Exception ex )
            {
                // Catching here keeps a failing job from escaping the intent handler. The error is
                // recorded together with the service name.
                ApplicationUsage.RecordError( ex, "Failed running " + ServiceName );
            }
        }

        /// <summary>
        /// Subclasses can override this to add conditions. The default requires the application,
        /// its ready state and its context.
        /// </summary>
        protected virtual bool IsReadyToPerformJob()
        {
            return ( VelocityApplication != null
                && VelocityApplication.IsReady()
                && VelocityApplication.Context != null
            );
        }
        #endregion

        #region IService
        public IServiceJob Job
        {
            get 
            { 
                if ( job == null )
                {
                    job = CreateJob();
                }
                
                return job; 
            }
        }
        #endregion
    }
}
