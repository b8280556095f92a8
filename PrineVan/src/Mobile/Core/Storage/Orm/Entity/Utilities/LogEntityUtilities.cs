using System.Linq;
using PrineVan.Mobile.Core.Usage;


namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Utility methods for working with log entities
    /// </summary>
    public static class LogEntityUtilities
    {
        /// <summary>
        /// Creates a log entity from a usage event
        /// </summary>
        /// <param name="usageEvent"> Supplies the usage event </param>
        /// <returns> The corresponding log entity, or <c>null</c> if none should be recorded </returns>
        public static LogEntity CreateLogEntity(IApplicationUsageEvent usageEvent)
        {
            // A null event is not logged.
            if (usageEvent == null)
            {
                return null;
            }


            // Only the date is copied here. The title and description are set after the type
            // check.
            var logEntity = new LogEntity
                {
                    EventDate = usageEvent.EventDate,
                };


            // determine if should be recorded or not
            switch (usageEvent.EventType)
            {
                case ApplicationUsageEventType.Error:
                    logEntity.Severity = "ERROR";
                    break;


                case ApplicationUsageEventType.Warning:
                    logEntity.Severity = "WARN";
                    break;


                case ApplicationUsageEventType.Information:
                    logEntity.Severity = "INFO";
                    break;


                case ApplicationUsageEventType.Debug:
                    logEntity.Severity = "DEBUG";
                    break;


                // Event types other than the four severities are not logged, and null is returned.
                default:
                    return null;
            }


            // event name is the primary title, with context string appended
            logEntity.Title = string.IsNullOrEmpty(usageEvent.Context)
                    ? usageEvent.Name
                    : usageEvent.Name + " " + usageEvent.Context;


            // append the message
            logEntity.Description = usageEvent.Description;


            return logEntity;
        }
    }
}
