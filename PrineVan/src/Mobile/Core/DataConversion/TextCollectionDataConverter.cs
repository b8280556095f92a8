/*
 * Converts between a sequence of strings and a field of type TFieldType. Reading splits non-empty
 * text on commas or walks any enumerable, turning each item into text with
 * TextDataConverter<object>. Writing joins with commas for a string field, passes the sequence
 * itself to an object field, and otherwise uses a runtime dynamic cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class TextCollectionDataConverter<TFieldType> : IDataConverter<IEnumerable<string>, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out IEnumerable<string> result)
        {
            // Null input is a failure.
            if (value == null)
            {
                result = null;
                return false;
            }

            if (value is string)
            {
                var text = value.ToString();
                if (!String.IsNullOrEmpty(text))
                {
                    // Parts aren't trimmed and empty parts are kept: "a, b,,c" gives ["a", " b",
                    // "", "c"].
                    var texts = text.Split(',');
                    if (texts != null)
                    {
                        result = texts;
                        return true;
                    }
                }
            }

            // An empty string reaches this point and, as an enumerable of zero characters, gives
            // an empty list with success.
            var values = value as IEnumerable;
            if (values != null)
            {
                var convertedValue = new List<string>();
                // Each item goes through Convert.ToString; a null item fails the whole conversion
                // and items that become empty text are dropped, so [1, "", 2] gives ["1", "2"].
                var itemConverter = new TextDataConverter<object>();
                foreach (var item in values)
                {
                    string val;
                    if (!itemConverter.ConvertFrom(item, out val))
                    {
                        result = null;
                        return false;
                    }
                    if (!String.IsNullOrEmpty(val))
                        convertedValue.Add(val);
                }

                result = convertedValue;
                return true;
            }

            result = null;
            return false;
        }

        public bool ConvertTo(IEnumerable<string> value, out TFieldType result)
        {
            if (value == null)
            {
                result = default(TFieldType);
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // Items that contain commas come apart when the joined text is read back, e.g.
                // ["a,b"] returns as ["a", "b"].
                var convertedValue = String.Join(",", value.ToArray());
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            if (fieldType == typeof(object))
            {
                // The caller's sequence is returned without a copy.
                result = (TFieldType)(object)value;
                return true;
            }

            try
            {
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
