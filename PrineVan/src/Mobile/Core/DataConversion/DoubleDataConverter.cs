using System;
using System.Globalization;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class DoubleDataConverter<TFieldType> : IDataConverter<double?, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out double? result)
        {
            // Null input is a failure, so the callers' defaults apply.
            if (value == null)
            {
                result = null;
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(double) || fieldType == typeof(double?))
            {
                result = value as double?;
                return true;
            }

            if (fieldType == typeof(string))
            {
                var text = Convert.ToString(value);
                if (String.IsNullOrEmpty(text))
                {
                    result = null;
                    return true;
                }

                // NumberStyles.Float excludes thousands separators, so "1,5" fails the invariant
                // parse and is read by the current culture, giving 1.5 where the comma is the
                // decimal separator.
                double convertedValue;
                // The invariant format is tried first; the current culture is the fallback, so
                // text written with a comma decimal separator is still read on such devices.
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out convertedValue)
                    || double.TryParse(text, out convertedValue))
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
                // Other numeric inputs are converted, e.g. an int 3 gives 3.0; objects that can't
                // convert throw and end in false.
                result = Convert.ToDouble(value);
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(double? value, out TFieldType result)
        {
            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // ToString uses the current culture, so 1.5 can be written as "1,5"; on a device
                // with the same culture, ConvertFrom reads it back through its fallback.
                var convertedValue = value.HasValue ? value.Value.ToString() : String.Empty;
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            try
            {
                // A null value for a non-nullable double field, or a field type with no runtime
                // conversion from double such as bool, fails the dynamic cast and returns false.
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
