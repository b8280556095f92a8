/*
 * Persists selected usage events and queues them for upload at low priority. Action events become
 * StatisticEntity records, and any other event whose numeric type is at or above a threshold
 * becomes a log entity; events below the threshold are dropped. A sync command is registered only
 * after its entity saves, and TryHandleEvent returns false in every case.
 */
using System;

using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;

namespace PrineVan.Mobile.Core.Usage
{
    public class ApplicationUsageEventHandler : IApplicationUsageEventHandler
    {
        /// <summary>
        /// Read from the application's settings on every call, defaulting to 110. With that
        /// default, an event type of numeric value 100 is dropped and 110 or more is persisted.
        /// Virtual, so a subclass can supply its own threshold.
        /// </summary>
        protected virtual int EventTypeThreshold
        {
            get { return Application.Settings.GetIntegerValue("PersistUsageLogTypeThreshold", 110); }
        }

        protected IApplication Application
        {
            get;
            private set;
        }

        public ApplicationUsageEventHandler(IApplication application)
        {
            Application = application;
        }

        public bool TryHandleEvent(IApplicationUsageEvent usageEvent)
        {
            
            // Action is tested first, so Action events never reach the threshold check, whatever
            // their numeric value.
            if (usageEvent.EventType == ApplicationUsageEventType.Action)
            {
                var statisticEntity = new StatisticEntity();
                statisticEntity.EventDate = usageEvent.EventDate;
                statisticEntity.Name = usageEvent.Name;
                statisticEntity.Context = usageEvent.Context;

                if (statisticEntity.Save())
                {
                    var command = new StatisticEntityPushDataSyncCommand(statisticEntity);
                    CommandRegistrar.RegisterCommand(command, Priority.Low);
                }
            }
            else if ((int)usageEvent.EventType >= EventTypeThreshold)
            {
                var entity = LogEntityUtilities.CreateLogEntity(usageEvent);

                if (entity != null && entity.Save())
                {
                    // Create a command for the log entity data and register it
                    var command = new LogEntityPushDataSyncCommand(entity);
                    CommandRegistrar.RegisterCommand(command, Priority.Low);
                }
            }

            return false;
        }
    }
}
