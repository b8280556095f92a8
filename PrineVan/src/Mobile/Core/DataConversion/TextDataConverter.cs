/*
 * Converts between string and a field of type TFieldType. Reading returns strings unchanged and
 * formats anything else with Convert.ToString. Writing parses the text for int, bool, float,
 * double, DateTime and Guid fields, nullable or not, and otherwise casts the string itself. Any
 * exception is caught, leaving false and the field type's default.
 */
using System;
using System.Globalization;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class TextDataConverter<TFieldType> : IDataConverter<string, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out string result)
        {
            // Null input is a failure.
            if (value == null)
            {
                result = null;
                return false;
            }

            if (typeof(TFieldType) == typeof(string))
            {
                result = value as string;
                return true;
            }

            try
            {
                // Numbers and dates are formatted in the current culture, so 1.5 may become "1,5".
                result = Convert.ToString(value);
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(string value, out TFieldType result)
        {
            // Null text fails for every field type, string included.
            if (value == null)
            {
                result = default(TFieldType);
                return false;
            }

            var t = typeof(TFieldType);
            try
            {
                if (t == typeof(int) || t == typeof(int?))
                {
                    // int.Parse uses the current culture and throws on empty or non-numeric text,
                    // so "" fails here instead of giving null as in IntegerDataConverter.
                    result = (TFieldType)(object)int.Parse(value);
                    return true;
                }
                else if (t == typeof(bool) || t == typeof(bool?))
                {
                    // Only "true" or "false", in any letter case, parse; "1" fails, unlike in
                    // BooleanDataConverter.
                    result = (TFieldType)(object)bool.Parse(value);
                    return true;
                }
                else if (t == typeof(float) || t == typeof(float?))
                {
                    // The invariant format is tried first, as in DoubleDataConverter; the current culture is the fallback.
                    result = (TFieldType)(object)(float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.Parse(value));
                    return true;
                }
                else if (t == typeof(double) || t == typeof(double?))
                {
                    // The invariant format is tried first, as in DoubleDataConverter; the current culture is the fallback.
                    result = (TFieldType)(object)(double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : double.Parse(value));
                    return true;
                }
                else if (t == typeof(DateTime) || t == typeof(DateTime?))
                {
                    // DateTime.Parse uses only the current culture; the eight-digit form that
                    // DateTimeDataConverter reads exactly gets no special case here.
                    result = (TFieldType)(object)DateTime.Parse(value);
                    return true;
                }
                else if (t == typeof(Guid) || t == typeof(Guid?))
                {
                    // Guid.Parse throws on empty or malformed text, which becomes a false return.
                    result = (TFieldType)(object)Guid.Parse(value);
                    return true;

                }
                else
                {
                    // Succeeds only for string or object fields; any other type, e.g. long with
                    // "5", throws InvalidCastException from the unboxing cast and returns false.
                    result = (TFieldType)(object)value;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            result = default(TFieldType);
            return false;
        }
    }
}
