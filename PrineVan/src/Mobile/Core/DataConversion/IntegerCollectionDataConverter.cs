/*
 * Converts between a sequence of ints and a field of type TFieldType. Reading accepts
 * comma-separated text or any enumerable, converting each item with IntegerDataConverter<object>;
 * any bad item fails the whole conversion. Writing joins with commas for a string field, hands the
 * sequence itself to an object field, and otherwise relies on a runtime dynamic cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Core.DataConversion
{
    public class IntegerCollectionDataConverter<TFieldType> : IDataConverter<IEnumerable<int>, TFieldType>
    {
        public bool ConvertFrom(TFieldType value, out IEnumerable<int> result)
        {
            // Null input is a failure.
            if (value == null)
            {
                result = null;
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (value is string)
            {
                var text = value.ToString();
                if (!String.IsNullOrEmpty(text))
                {
                    // Each part goes through int.TryParse, which allows surrounding spaces: "1,
                    // 2,3" gives [1, 2, 3], while "1,,2" or a trailing comma fails on the empty
                    // part.
                    var texts = text.Split(',');
                    if (texts != null)
                    {
                        var convertedValue = new List<int>();
                        foreach (var item in texts)
                        {
                            int val;
                            if (int.TryParse(item, out val))
                            {
                                convertedValue.Add(val);
                            }
                            else
                            {
                                result = null;
                                return false;
                            }
                        }

                        result = convertedValue;
                        return true;
                    }
                }

            }

            // Empty strings skip the block above. With TFieldType string they fail here; with
            // TFieldType object the string is enumerated as characters, so "" gives an empty list.
            var values = value as IEnumerable;
            if (values != null && fieldType != typeof(string))
            {
                var convertedValue = new List<int>();
                // Items are converted as object, so each item's text is read as JSON and then by
                // Convert.ToInt32: [1, "2", 3L] gives [1, 2, 3], while a null item or "x" fails
                // the whole list.
                var itemConverter = new IntegerDataConverter<object>();
                foreach (var item in values)
                {
                    int? val;
                    if (!itemConverter.ConvertFrom(item, out val))
                    {
                        result = null;
                        return false;
                    }
                    if (val.HasValue)
                        convertedValue.Add(val.Value);
                }

                result = convertedValue;
                return true;
            }

            result = null;
            return false;
        }

        public bool ConvertTo(IEnumerable<int> value, out TFieldType result)
        {
            if (value == null)
            {
                result = default(TFieldType);
                return false;
            }

            var fieldType = typeof(TFieldType);
            if (fieldType == typeof(string))
            {
                // Matches the string branch of ConvertFrom: [1, 2] becomes "1,2", but an empty
                // sequence becomes "", which reads back as a failure for a string field.
                var convertedValue = String.Join(",", value.ToArray());
                result = (TFieldType)(object)convertedValue;
                return true;
            }

            if (fieldType == typeof(object))
            {
                // The caller's sequence instance is returned as is, not copied.
                result = (TFieldType)(object)value;
                return true;
            }

            try
            {
                // For TFieldType List<int> the cast succeeds when the sequence is itself a
                // List<int>, as ConvertFrom produces, and fails for other sequence types.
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
