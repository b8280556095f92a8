/*
 * Converts string-keyed entity data to and from JSON with Newtonsoft.Json, using a private
 * converter so that nested JSON objects read back as Dictionary<string, object> instead of
 * JObject.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrineVan.Mobile.Core.Storage
{
	public static class EntityStorageExtensions
	{
		public static string ToJsonString(this IDictionary<string, object> entityData)
		{
			return JsonConvert.SerializeObject(entityData, new JsonDictionaryConverter());
		}

		public static IDictionary<string, object> FromJsonToRecord(this string data)
		{
			return JsonConvert.DeserializeObject<Dictionary<string, object>>(data, new JsonDictionaryConverter());
		}

		private class JsonDictionaryConverter : CustomCreationConverter<IDictionary<string, object>>
		{
			public override bool CanConvert(System.Type objectType)
			{
				// Accepting typeof(object) sends every untyped value, including values nested
				// inside the dictionary, through ReadJson.
				return objectType == typeof(object) || base.CanConvert(objectType);
			}

			public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
			{
				// Objects are created through Create and then filled by the base converter.
				if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartConstructor)
				{
					return base.ReadJson(reader, objectType, existingValue, serializer);
				}

				// Other tokens, such as strings and numbers, use the serializer's default
				// handling.
				return serializer.Deserialize(reader);
			}

			public override IDictionary<string, object> Create(System.Type objectType)
			{
				return new Dictionary<string, object>();
			}
		}
	}
}
