using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Storage.Orm.Entity;


namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Extension methods and utility functions for the dataentity class
    /// </summary>
    public static class DataEntityUtilities
    {
        /// <summary>
        /// Merges the data of some collection of data entities according to a merge priority (from first to last in the collection)
        /// </summary>
        /// <param name="entity"> Supplies some data entity for which to merge the entire data contents </param>
        /// <param name="targets"> Supplies a flag for which targets for merging </param>
        /// <returns> A collection of merged data from the supplied data entities in order of priority </returns>
        /// <remarks> The highest priority is EditData, followed by Data, then SyncData
        ///     Only values that are not <c>null</c> are merged into the collection
        /// </remarks>
        public static IDictionary<string, object> MergeData(this IDataEntity entity, DataTarget targets = DataTarget.All)
        {
            // A null entity merges to an empty dictionary, so callers can always deserialize the
            // result.
            if (entity == null)
            {
                return new Dictionary<string, object>();
            }


            // Arrays from different layers are concatenated, not replaced. Null values never
            // overwrite an existing value.
            var jsonMergeSettings = new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Concat,
                    MergeNullValueHandling = MergeNullValueHandling.Ignore
                };


            // use an empty placeholder object to prevent null reference errors, for processing only, which will be caught after the final de-serialization anyway
            var empty = JObject.FromObject(new { });

            // Layers that are null are replaced by the shared empty object.
            var dataObj     = (entity.Data     != null) ? JObject.FromObject(entity.Data)         : empty;
            var editDataObj = (entity.EditData != null) ? JObject.FromObject(entity.EditData)     : empty;
            var syncDataObj = (entity.SyncData != null) ? JObject.FromObject(entity.SyncData)     : empty;


            // use syncData as the base of the final data collection, since it has the lowest priority; without it a new object, never the shared placeholder, is the base
            var finalObj = targets.HasFlag(DataTarget.SyncData) && entity.SyncData != null ? syncDataObj : new JObject();


            // merge on top of the syncData object
            if (targets.HasFlag(DataTarget.Data))
            {
                // Data is merged before EditData. When both set the same key, the EditData value
                // is the one that remains.
                finalObj.Merge(dataObj, jsonMergeSettings);
            }
            if (targets.HasFlag(DataTarget.EditData))
            {
                finalObj.Merge(editDataObj, jsonMergeSettings);
            }


            // The JObject is turned back into a plain dictionary through its JSON text. Nested
            // objects come back as Json.NET types rather than dictionaries.
            return JsonConvert.DeserializeObject<IDictionary<string, object>>(finalObj.ToString());
        }


        /// <summary>
        /// Merges the data of some collection of data objects according to a merge priority (from first to last in the collection)
        /// </summary>
        /// <param name="data"> Supplies some data entities for which to merge the entire data contents, in order of priority </param>
        /// <returns> A collection of merged data from the supplied data entities in order of priority </returns>
        public static IDictionary<string, object> MergeData(params IDictionary<string, object>[] data)
        {
            // Null or no input gives an empty dictionary.
            if (data == null || data.Length == 0)
            {
                return new Dictionary<string, object>();
            }


            var jsonMergeSettings = new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Concat,
                    MergeNullValueHandling = MergeNullValueHandling.Ignore
                };


            // use an empty placeholder object to prevent null reference errors, for processing only, which will be caught after the final de-serialization anyway
            var empty = JObject.FromObject(new { });


            // merge from first to last, so the final item, submitted last (and thus the highest priority), is merged last
            var finalObj = new JObject();


            for (var i = 0; i < data.Length; ++i)
            {
                // Null entries are skipped by merging an empty object.
                var mergeObj = (data[i] != null) ? JObject.FromObject(data[i]) : empty;
                finalObj.Merge(mergeObj, jsonMergeSettings);
            }


            return JsonConvert.DeserializeObject<IDictionary<string, object>>(finalObj.ToString());
        }


        /// <summary>
        /// Determines if a value has changed for the supplied entity
        /// </summary>
        /// <param name="entity"> Supplies a data entity, which contains versioned data </param>
        /// <param name="key"> Supplies a key </param>
        /// <param name="value"> Supplies a new value </param>
        /// <returns> <c>True</c> if the value for the key has changed, <c>false</c> otherwise </returns>
        /// <remarks> This does not detect whether the key is new to the dataset, i.e. no data exists at <paramref name="key"/> </remarks>
        public static bool HasValueChanged(this IDataEntity entity, string key, object value)
        {
            // A null entity or an empty key always reports no change.
            if (entity == null
                || string.IsNullOrEmpty(key))
            {
                return false;
            }

            // A key found in no layer counts as changed.
            var hasChanged = true;


            // Only the first layer holding the key is compared, checking EditData, then Data, then
            // SyncData. A key whose value is null in EditData still hides the other layers.
            if (entity.EditData != null && entity.EditData.ContainsKey(key))
            {
                // object.Equals compares boxed values by type. For example, a stored long 5 and a
                // supplied int 5 count as different.
                hasChanged = !object.Equals(entity.EditData[key], value);
            }
            else if (entity.Data != null && entity.Data.ContainsKey(key))
            {
                hasChanged = !object.Equals(entity.Data[key], value);
            }
            else if (entity.SyncData != null && entity.SyncData.ContainsKey(key))
            {
                hasChanged = !object.Equals(entity.SyncData[key], value);
            }


            return hasChanged;
        }
    }
}
