/*
 * Sends usage events to one process-wide monitor held in a static field. Debug, Information and
 * Warn build an event from a logger name, RecordWarning and RecordError build one from an
 * exception through CreateUsageEvent, and Record forwards an event that already exists. Each
 * helper checks the field itself and does nothing until a monitor is assigned, and input its guard
 * rejects is dropped without error.
 */
using System;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Usage
{
    public static class ApplicationUsage
    {
        #region Singleton
        private static IApplicationUsageMonitor defaultMonitor;
        public static IApplicationUsageMonitor DefaultMonitor
        {
            // The getter never returns null, but the helpers below read the field directly, so
            // they skip recording until a monitor has been assigned.
            get { return defaultMonitor ?? EmptyApplicationUsageMonitor.Instance; }
            // Setting null turns recording off again for the helpers, while the getter keeps
            // handing out the empty monitor.
            set { defaultMonitor = value; }
        }
        #endregion

        #region Convenience Methods
        /// <summary>
        /// An empty or null logger drops the event silently.
        /// </summary>
        public static void Debug(string logger, string context = null, string description = null)
        {
            if (defaultMonitor != null && !String.IsNullOrEmpty(logger))
            {
                defaultMonitor.RecordEvent(new ApplicationUsageEvent(ApplicationUsageEventType.Debug, logger, context, description));
            }
        }

        /// <summary>
        /// Unlike Debug, context has no default and must be passed, though null is still accepted.
        /// </summary>
        public static void Information(string logger, string context, string description = null)
        {
            if (defaultMonitor != null && !String.IsNullOrEmpty(logger))
            {
                defaultMonitor.RecordEvent(new ApplicationUsageEvent(ApplicationUsageEventType.Information, logger, context, description));
            }
        }

        public static void Warn(string logger, string context, string description = null)
        {
            if (defaultMonitor != null && !String.IsNullOrEmpty(logger))
            {
                defaultMonitor.RecordEvent(new ApplicationUsageEvent(ApplicationUsageEventType.Warning, logger, context, description));
            }
        }

        /// <summary>
        /// A null name is allowed, because CreateUsageEvent then falls back to the exception's type
        /// name.
        /// </summary>
        public static void RecordWarning(Exception error, string name, string context = null)
        {
            if (defaultMonitor != null && error != null)
            {
                defaultMonitor.RecordEvent(CreateUsageEvent(ApplicationUsageEventType.Warning, name, context, error));
            }
        }

        public static void RecordError(Exception error, string name = null, string context = null)
        {
            if (defaultMonitor != null && error != null)
            {
                defaultMonitor.RecordEvent(CreateUsageEvent(ApplicationUsageEventType.Error, name, context, error));
            }
        }

        /// <summary>
        /// As an extension method this lets callers write someEvent.Record(), and a null event is
        /// ignored.
        /// </summary>
        public static void Record(this IApplicationUsageEvent usageEvent)
        {
            if (defaultMonitor != null && usageEvent != null)
            {
                defaultMonitor.RecordEvent(usageEvent);
            }
        }

        #endregion

        private static IApplicationUsageEvent CreateUsageEvent(ApplicationUsageEventType type, string name, string context, Exception exception)
        {
            // Read before the loop, because the loop replaces exception with its inner exceptions.
            string exceptionName = exception.GetType().FullName;

            // Flatten the exceptions into a single description with NewLines
            List<string> segments = new List<string>();
            while (exception != null)
            {
                segments.Insert(0, exception.Message);
                segments.Insert(0, exception.StackTrace);
                exception = exception.InnerException;
            }

            // The event falls back to the exception type name when no name is given.
            return new ApplicationUsageEvent(type, name ?? exceptionName, context, String.Join(System.Environment.NewLine, segments));
        }
    }
}
