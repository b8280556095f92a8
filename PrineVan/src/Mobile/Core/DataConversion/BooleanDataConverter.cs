/*
 * Converts between bool? and a field of any type TFieldType, and reports success as the return
 * value with the converted value in an out parameter. ConvertFrom reads bools directly, parses
 * strings (including "1" and "0"), and tries Convert.ToBoolean for anything else. ConvertTo writes
 * strings as "True", "False" or empty, and otherwise relies on a runtime dynamic cast. Failures
 * come back as false with null or default in the out parameter, not as exceptions.
 */
using System;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class BooleanDataConverter<TFieldType> : IDataConverter<bool?, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out bool? result)
        {
            // Unlike the other scalar converters, a null input counts as success with a null
            // result, so ToBoolean with a non-nullable default falls back to that default.
            if (value == null)
            {
                result = null;
                return true;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(bool) || fieldType == typeof(bool?))
            {
                result = value as bool?;
                return true;
            }

            if (fieldType == typeof(string))
            {
                // bool.TryParse accepts "true" or "false" in any letter case; "1" and "0" are then
                // compared as exact text, so " 1" with a space fails.
                var text = Convert.ToString(value);
                if (String.IsNullOrEmpty(text))
                {
                    result = null;
                    return true;
                }

                bool convertedValue;
                if (bool.TryParse(text, out convertedValue))
                {
                    result = convertedValue;
                    return true;
                }
                else if (text == "1")
                {
                    result = true;
                    return true;
                }
                else if (text == "0")
                {
                    result = false;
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
                // Covers other convertible inputs, e.g. an int 0 gives false and 5 gives true;
                // inputs that can't convert throw and end in the false return below.
                result = Convert.ToBoolean(value);
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(bool? value, out TFieldType result)
        {
            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // The null case becomes an empty string, which ConvertFrom reads back as a
                // successful null.
                var convertedValue = !value.HasValue ? String.Empty : value.Value.ToString();
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            try
            {
                // Activator.CreateInstance throws for types without a public parameterless
                // constructor, which then return false; otherwise the boxed value is cast at
                // runtime, so casting to object succeeds while casting to int, or null to bool,
                // fails.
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
