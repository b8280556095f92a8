/*
 * Formats nullable dates and times as text using a pattern read from the application's settings,
 * and finds a configured form by its entity name. Each formatter returns an empty string when
 * given no value. It reads its setting first from the context settings, then from the application
 * settings, and falls back to a fixed default pattern when neither gives text or the lookup
 * throws. The TimeSpan overload and FormatDateTime both build on the DateTime formatters.
 */
using System;
using System.Linq;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core
{
    public static class ApplicationExtensions
    {
        private const string DEFAULT_FORMAT_DATE = "yyyy-MM-dd";
        private const string DEFAULT_FORMAT_TIME = "h:mm tt";
        private const string SYSTEM_FORMAT_DATETIME = "yyyy-MM-dd h:mm tt";


        public static string FormatDate(this IApplication application, DateTime? date)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            string format = null;
            if (application != null)
            {
                try
                {
                    if (application.Context != null && application.Context.Settings != null)
                    {
                        application.Context.Settings.TryGetTextValue("DateFormat", out format);
                    }

                    // An empty or missing value from the context settings counts as unset, so the
                    // application-level setting is tried next.
                    if (string.IsNullOrEmpty(format))
                    {
                        application.Settings.TryGetTextValue("DateFormat", out format);
                    }
                }
                catch (Exception e)
                {
                    // A failure while reading settings is only recorded as a warning, and
                    // formatting goes on with the default pattern.
                    ApplicationUsage.RecordWarning(e, "Could not load setting for date format", "Application");
                }
            }

            string retVal = date.Value.ToString(string.IsNullOrEmpty(format) ? DEFAULT_FORMAT_DATE : format);

            return retVal;
        }

        public static string FormatTime(this IApplication application, System.Nullable<DateTime> time)
        {
            if (!time.HasValue)
            {
                return string.Empty;
            }

            string format = null;
            if (application != null)
            {
                try
                {
                    if (application.Context != null && application.Context.Settings != null)
                    {
                        application.Context.Settings.TryGetTextValue("TimeFormat", out format);
                    }

                    if (string.IsNullOrEmpty(format))
                    {
                        application.Settings.TryGetTextValue("TimeFormat", out format);
                    }
                }
                catch (Exception e)
                {
                    ApplicationUsage.RecordWarning(e, "Could not load setting for time format", "Application");
                }
            }

            string retVal = time.Value.ToString(string.IsNullOrEmpty(format) ? DEFAULT_FORMAT_TIME : format);

            return retVal;
        }

        public static string FormatTime(this IApplication application, System.Nullable<TimeSpan> time)
        {
            if (time.HasValue)
            {
                // The span is added to midnight today, so with the default time pattern only the
                // time of day shows: a span of 26 hours prints as 2:00 AM.
                return FormatTime(application, DateTime.Today.Add(time.Value));
            }

            return string.Empty;
        }

        public static string FormatDateTime(this IApplication application, System.Nullable<DateTime> date)
        {
            if (date.HasValue)
            {
                // Each part reads its own setting, so the result joins the two configured patterns
                // rather than using SYSTEM_FORMAT_DATETIME.
                return String.Format("{0} {1}", FormatDate(application, date), FormatTime(application, date));
            }

            return string.Empty;
        }

        public static string GetSystemDateTimeFormat(this IApplication application)
        {
            // Returns the fixed pattern whatever the application or its settings, even for null.
            return SYSTEM_FORMAT_DATETIME;
        }

        public static IForm GetFormByEntityName(this IApplication application, string entityName)
        {
            if (String.IsNullOrEmpty(entityName)
                || application == null
                || application.Configuration == null
                || application.Configuration.Forms == null)
            {
                return null;
            }

            // String.Equals compares ordinally and case-sensitively. Forms without settings or an
            // entity name are skipped, and the first match is returned.
            return (from f in application.Configuration.Forms
                    where f.Settings != null && !String.IsNullOrEmpty(f.Settings.EntityName) && f.Settings.EntityName.Equals(entityName)
                    select f).FirstOrDefault();
        }
    }
}
