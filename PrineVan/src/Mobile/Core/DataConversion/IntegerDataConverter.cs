/*
 * Converts between int? and a field of type TFieldType. Reading takes ints directly and parses
 * strings with int.TryParse. For object fields it tries JSON and then Convert.ToInt32; anything
 * else goes straight to Convert.ToInt32. Writing formats strings or relies on a runtime dynamic
 * cast. IntegerCollectionDataConverter uses it with TFieldType object for each item.
 */
using System;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class IntegerDataConverter<TFieldType> : IDataConverter<int?, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out int? result)
        {
            // Null input is a failure.
            if (value == null)
            {
                result = null;
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(int) || fieldType == typeof(int?))
            {
                result = value as int?;
                return true;
            }

            if (fieldType == typeof(string))
            {
                var text = Convert.ToString(value);
                // Empty text is a successful null; other text must parse completely, so "12" gives
                // 12 and "12a" fails.
                if (String.IsNullOrEmpty(text))
                {
                    result = null;
                    return true;
                }

                int convertedValue;
                if (int.TryParse(text, out convertedValue))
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

            // When the static type is object, the runtime value's text is parsed as JSON, e.g. a
            // boxed long 42 or a boxed string "42" both give 42; if that throws, Convert.ToInt32
            // below gets a second try.
            if (fieldType == typeof(object))
            {
                try
                {
                    result = JsonConvert.DeserializeObject<int>(value.ToString());
                    return true;
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // Rounds and range-checks, e.g. a double 3.7 gives 4, and a long above
                // int.MaxValue throws OverflowException, giving false.
                result = Convert.ToInt32(value);
                return true;
            }
            catch (Exception)
            {
            }

            result = null;
            return false;
        }

        public bool ConvertTo(int? value, out TFieldType result)
        {
            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // Null becomes the empty string, which ConvertFrom reads back as a successful
                // null.
                var convertedValue = value.HasValue ? value.Value.ToString() : String.Empty;
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            try
            {
                // An int converts at runtime to wider types such as long or double, while a null
                // value for a non-nullable field, or a target like bool, fails and returns false.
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
