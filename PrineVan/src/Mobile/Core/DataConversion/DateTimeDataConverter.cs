/*
 * Converts between DateTime? and a field of type TFieldType. Strings are read first as the
 * eight-digit yyyyMMdd form in the invariant culture, then with the current culture's general
 * parser, and are written back in the eight-digit form, so a round trip through text keeps only
 * the date. Other types go through Convert.ToDateTime when reading and a runtime dynamic cast when
 * writing. Failures are signalled by a false return, not an exception.
 */
using System;
using System.Globalization;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class DateTimeDataConverter<TFieldType> : IDataConverter<DateTime?, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out DateTime? result)
        {
            // Null input is a failure, unlike in BooleanDataConverter, so the callers' defaults
            // apply.
            if (value == null)
            {
                result = null;
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(DateTime) || fieldType == typeof(DateTime?))
            {
                result = value as DateTime?;
                return true;
            }

            if (fieldType == typeof(string))
            {
                var text = Convert.ToString(value);
                // Empty text is a successful null, which the non-nullable helpers still replace
                // with their default.
                if (String.IsNullOrEmpty(text))
                {
                    result = null;
                    return true;
                }

                DateTime convertedValue;
                // The length check reserves the exact pattern for eight-character text; an
                // eight-character text that doesn't fit the pattern, and any other text, reaches
                // the culture-dependent TryParse.
                if (text.Length == 8 && DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedValue))
                {
                    result = convertedValue.Date;
                    return true;
                }
                else if (DateTime.TryParse(text, out convertedValue))
                {
                    result = convertedValue;
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            }

            try
            {
                // Reached for inputs that are neither strings nor DateTime; a long, for example,
                // throws InvalidCastException and the method returns false.
                result = Convert.ToDateTime(value);
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(DateTime? value, out TFieldType result)
        {
            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // ToString with "yyyyMMdd" uses the invariant culture's calendar, matching the
                // parsing above.
                var convertedValue = value.HasValue ? value.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : String.Empty;
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            try
            {
                // A null value for a non-nullable DateTime field, a field type with no runtime
                // conversion from DateTime, or one Activator.CreateInstance can't build, throws
                // and returns false with the default.
                dynamic pseudoValue = Activator.CreateInstance(fieldType);
                result = (TFieldType)(pseudoValue = value);
                return true;
            }
            catch (Exception)
            {
            }

            result = default(TFieldType);
            return false;
        }
    }
}
