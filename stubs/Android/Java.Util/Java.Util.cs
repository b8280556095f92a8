// Stand-in for the Android framework: Java.Util calendar, date and locale over System types.
using System;
using System.Globalization;

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1
    }

    /// <summary>A point in time.</summary>
    public class Date : Java.Lang.Object
    {
        internal Date(DateTime value)
        {
            Value = value;
        }

        internal DateTime Value { get; }
    }

    /// <summary>A calendar set to a point in time; Instance is the current time.</summary>
    public abstract class Calendar : Java.Lang.Object
    {
        public static Calendar Instance => new GregorianCalendar(DateTime.Now);

        public virtual Date Time { get; set; }

        public abstract void Add(CalendarField field, int amount);

        private sealed class GregorianCalendar : Calendar
        {
            public GregorianCalendar(DateTime now)
            {
                Time = new Date(now);
            }

            public override void Add(CalendarField field, int amount)
            {
                if (field == CalendarField.Year)
                {
                    Time = new Date(Time.Value.AddYears(amount));
                }
            }
        }
    }

    /// <summary>A language and region; the default follows the current UI culture until set.</summary>
    public sealed class Locale : Java.Lang.Object
    {
        private static Locale defaultLocale;
        private readonly CultureInfo culture;

        internal Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default
        {
            get { return defaultLocale ?? new Locale(CultureInfo.CurrentUICulture); }
            set { defaultLocale = value; }
        }

        /// <summary>The ISO 639 language code; the invariant culture counts as English, a device's factory default.</summary>
        public string Language => culture.Name.Length == 0 ? "en" : culture.TwoLetterISOLanguageName;
    }
}
