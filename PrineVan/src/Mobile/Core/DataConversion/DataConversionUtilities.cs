/*
 * Wraps each IDataConverter in a one-call helper: each call builds a fresh converter for the
 * requested type, runs one direction of it, and returns the supplied default when the converter
 * reports failure. The overloads with a non-nullable default also fall back when the converter
 * succeeds but yields null, as it does for empty strings; the nullable overloads pass that null
 * through instead. Only some helpers are extension methods, and the extension overloads without a
 * default delegate to the nullable or collection versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Core.DataConversion
{
    public static class DataConversionUtilities
    {
        /// <summary>
        /// A null value makes TextDataConverter fail, so the default is returned; non-string values
        /// go through Convert.ToString.
        /// </summary>
        public static string ToText<TFieldType>(this TFieldType value, string defaultValue = null)
        {
            var converter = new TextDataConverter<TFieldType>();
            string text;
            if (converter.ConvertFrom(value, out text))
                return text;
            return defaultValue;
        }

        /// <summary>
        /// Null text and text that doesn't parse as TFieldType both yield defaultValue, e.g.
        /// "abc".FromText(7) gives 7.
        /// </summary>
        public static TFieldType FromText<TFieldType>(this string value, TFieldType defaultValue = default)
        {
            var converter = new TextDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// A null sequence from the converter is treated like a failure and replaced by the
        /// default.
        /// </summary>
        public static IEnumerable<string> ToTextCollection<TFieldType>(TFieldType value, IEnumerable<string> defaultValue)
        {
            var converter = new TextCollectionDataConverter<TFieldType>();
            IEnumerable<string> text;
            if (converter.ConvertFrom(value, out text) && text != null)
                return text;
            return defaultValue;
        }

        /// <summary>
        /// For TFieldType string the items are joined with commas; a null collection returns the
        /// default.
        /// </summary>
        public static TFieldType FromTextCollection<TFieldType>(IEnumerable<string> value, TFieldType defaultValue = default)
        {
            var converter = new TextCollectionDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// Both a failure and a successful null fall back: for "" with default true the converter
        /// succeeds with null and this returns true, and for "maybe" it fails and again returns
        /// true.
        /// </summary>
        public static bool ToBoolean<TFieldType>(this TFieldType value, bool defaultValue)
        {
            var converter = new BooleanDataConverter<TFieldType>();
            bool? newValue;
            if (converter.ConvertFrom(value, out newValue))
            {
                if (newValue.HasValue)
                    return newValue.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// The bool is lifted to bool? for ConvertTo, so a string field receives "True" or "False"
        /// and never the empty string.
        /// </summary>
        public static TFieldType FromBoolean<TFieldType>(this bool value, TFieldType defaultValue = default)
        {
            var converter = new BooleanDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// A null result passes through as success: for value "" and default false this returns
        /// null, not false, and a null value also returns null because BooleanDataConverter treats
        /// null as success.
        /// </summary>
        public static bool? ToBoolean<TFieldType>(TFieldType value, bool? defaultValue)
        {
            var converter = new BooleanDataConverter<TFieldType>();
            bool? newValue;
            if (converter.ConvertFrom(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// A null value written to a string field becomes the empty string; for a non-nullable
        /// TFieldType such as bool the runtime cast fails and defaultValue is returned.
        /// </summary>
        public static TFieldType FromBoolean<TFieldType>(bool? value, TFieldType defaultValue)
        {
            var converter = new BooleanDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// IntegerDataConverter fails on null, so null, unparsable text and empty text all yield
        /// defaultValue here, e.g. ToInteger("", 5) gives 5.
        /// </summary>
        public static int ToInteger<TFieldType>(TFieldType value, int defaultValue)
        {
            var converter = new IntegerDataConverter<TFieldType>();
            int? newValue;
            if (converter.ConvertFrom(value, out newValue))
            {
                if (newValue.HasValue)
                    return newValue.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A field type the runtime cast can't reach from int, such as bool, yields defaultValue.
        /// </summary>
        public static TFieldType FromInteger<TFieldType>(int value, TFieldType defaultValue)
        {
            var converter = new IntegerDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// Empty text succeeds with null and so returns null rather than defaultValue, e.g.
        /// ToInteger("", (int?)5) gives null while ToInteger("x", (int?)5) gives 5.
        /// </summary>
        public static int? ToInteger<TFieldType>(TFieldType value, int? defaultValue)
        {
            var converter = new IntegerDataConverter<TFieldType>();
            int? newValue;
            if (converter.ConvertFrom(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// As above, with null as the default.
        /// </summary>
        public static int? ToInteger<TFieldType>(this TFieldType value)
        {
            // The null literal converts only to int?, so this resolves to the nullable overload
            // and not to the one taking an int default.
            return ToInteger(value, null);
        }

        /// <summary>
        /// A null value written to a string field gives the empty string.
        /// </summary>
        public static TFieldType FromInteger<TFieldType>(int? value, TFieldType defaultValue)
        {
            var converter = new IntegerDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// A null sequence from the converter is treated like a failure, as in ToTextCollection.
        /// </summary>
        public static IEnumerable<int> ToIntegerCollection<TFieldType>(TFieldType value, IEnumerable<int> defaultValue)
        {
            var converter = new IntegerCollectionDataConverter<TFieldType>();
            IEnumerable<int> text;
            if (converter.ConvertFrom(value, out text) && text != null)
                return text;
            return defaultValue;
        }

        /// <summary>
        /// As above, with an empty list as the default.
        /// </summary>
        public static IEnumerable<int> ToIntegerCollection<TFieldType>(this TFieldType value)
        {
            // Callers get an empty sequence instead of null when the value can't be read as
            // integers, e.g. "1,x" gives an empty sequence.
            return ToIntegerCollection(value, Enumerable.Empty<int>());
        }

        /// <summary>
        /// For a string field the integers are joined with commas, e.g. [1, 2] becomes "1,2"; an
        /// object field receives the same sequence instance.
        /// </summary>
        public static TFieldType FromIntegerCollection<TFieldType>(this IEnumerable<int> value, TFieldType defaultValue = default)
        {
            var converter = new IntegerCollectionDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// The invariant format is tried first, so "2.5" gives 2.5 on any device; failure and the
        /// successful null from empty text both return defaultValue.
        /// </summary>
        public static double ToDouble<TFieldType>(TFieldType value, double defaultValue)
        {
            var converter = new DoubleDataConverter<TFieldType>();
            double? newValue;
            if (converter.ConvertFrom(value, out newValue))
            {
                if (newValue.HasValue)
                    return newValue.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A string field receives value.ToString() in the current culture, so 2.5 may be written
        /// as "2,5".
        /// </summary>
        public static TFieldType FromDouble<TFieldType>(double value, TFieldType defaultValue)
        {
            var converter = new DoubleDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// Empty text gives null, and only failures, including a null value, give defaultValue.
        /// </summary>
        public static double? ToDouble<TFieldType>(TFieldType value, double? defaultValue)
        {
            var converter = new DoubleDataConverter<TFieldType>();
            double? newValue;
            if (converter.ConvertFrom(value, out newValue))
                return newValue;
            return defaultValue;
        }

        public static TFieldType FromDouble<TFieldType>(double? value, TFieldType defaultValue)
        {
            var converter = new DoubleDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// Eight-digit text in year, month, day order is read exactly; other text goes to the
        /// current culture's DateTime.TryParse.
        /// </summary>
        public static DateTime ToDateTime<TFieldType>(TFieldType value, DateTime defaultValue)
        {
            var converter = new DateTimeDataConverter<TFieldType>();
            DateTime? newValue;
            if (converter.ConvertFrom(value, out newValue))
            {
                if (newValue.HasValue)
                    return newValue.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A string field receives only the date in the eight-digit form, so the time of day is
        /// dropped.
        /// </summary>
        public static TFieldType FromDateTime<TFieldType>(DateTime value, TFieldType defaultValue)
        {
            var converter = new DateTimeDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        public static DateTime? ToDateTime<TFieldType>(TFieldType value, DateTime? defaultValue)
        {
            var converter = new DateTimeDataConverter<TFieldType>();
            DateTime? newValue;
            if (converter.ConvertFrom(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// As above, with null as the default.
        /// </summary>
        public static DateTime? ToDateTime<TFieldType>(this TFieldType value)
        {
            // The null literal fits only the DateTime? overload, so empty text and failures both
            // return null.
            return ToDateTime(value, null);
        }

        public static TFieldType FromDateTime<TFieldType>(DateTime? value, TFieldType defaultValue = default)
        {
            var converter = new DateTimeDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// GuidDataConverter fails on empty text, so "" returns defaultValue here and in the
        /// nullable overload.
        /// </summary>
        public static Guid ToGuid<TFieldType>(TFieldType value, Guid defaultValue)
        {
            var converter = new GuidDataConverter<TFieldType>();
            Guid? newValue;
            if (converter.ConvertFrom(value, out newValue))
            {
                if (newValue.HasValue)
                    return newValue.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A string field receives the hyphenated 32-digit form from Guid.ToString().
        /// </summary>
        public static TFieldType FromGuid<TFieldType>(Guid value, TFieldType defaultValue = default)
        {
            var converter = new GuidDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }

        /// <summary>
        /// With the default of null, text that isn't a valid GUID gives null.
        /// </summary>
        public static Guid? ToGuid<TFieldType>(TFieldType value, Guid? defaultValue = null)
        {
            var converter = new GuidDataConverter<TFieldType>();
            Guid? newValue;
            if (converter.ConvertFrom(value, out newValue))
                return newValue;
            return defaultValue;
        }

        public static TFieldType FromGuid<TFieldType>(Guid? value, TFieldType defaultValue)
        {
            var converter = new GuidDataConverter<TFieldType>();
            TFieldType newValue;
            if (converter.ConvertTo(value, out newValue))
                return newValue;
            return defaultValue;
        }
    }
}
