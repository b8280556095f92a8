/*
 * Converts between Guid? and a field of type TFieldType. Reading accepts Guid values directly and
 * otherwise parses the value's text with the Guid constructor. Writing produces the standard text
 * form or relies on a runtime dynamic cast. Unlike the other scalar converters, empty text is not
 * a successful null here: it fails the parse.
 */
using System;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class GuidDataConverter<TFieldType> : IDataConverter<Guid?, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out Guid? result)
        {
            // Null input is a failure.
            if (value == null)
            {
                result = null;
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(Guid) || fieldType == typeof(Guid?))
            {
                result = value as Guid?;
                return true;
            }

            if (fieldType == typeof(string))
            {
                // A string that doesn't parse throws here and is caught; the same text is then
                // tried again below through ToString and fails the same way.
                var val = value as string;
                try
                {
                    result = new Guid(val);
                    return true;
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // Reached for other types, whose ToString text must itself be a GUID for this to
                // succeed.
                result = new Guid(value.ToString());
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(Guid? value, out TFieldType result)
        {
            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                var convertedValue = value.HasValue ? value.Value.ToString() : String.Empty;
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            try
            {
                // A null value for a non-nullable Guid field fails the runtime cast and returns
                // false.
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
