// Library stand-in: MiniJSON (MiniJSON.Json); the game's scripts call only Serialize and Deserialize.
// Both hand on to System.Text.Json. Deserialize gives Dictionary<string, object> for objects,
// List<object> for arrays, long for whole numbers, double for other numbers, string, bool and null;
// it returns null for null or invalid text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if(json == null) {
				return null;
			}
			try {
				using(JsonDocument doc = JsonDocument.Parse(json)) {
					return ToObject(doc.RootElement);
				}
			} catch(JsonException) {
				return null;
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch(e.ValueKind) {
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach(JsonProperty p in e.EnumerateObject()) {
						dict[p.Name] = ToObject(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach(JsonElement item in e.EnumerateArray()) {
						list.Add(ToObject(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if(e.TryGetInt64(out l)) {
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Dictionaries (keys written with ToString), lists and arrays, strings, bools, numbers and null
		/// are written as JSON; anything else (enums, chars...) as the string of its ToString().
		/// </summary>
		public static string Serialize(object obj)
		{
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using(var stream = new MemoryStream()) {
				using(var writer = new Utf8JsonWriter(stream, options)) {
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value)
		{
			if(value == null) {
				w.WriteNullValue();
			} else if(value is string s) {
				w.WriteStringValue(s);
			} else if(value is bool b) {
				w.WriteBooleanValue(b);
			} else if(value is IDictionary dict) {
				w.WriteStartObject();
				foreach(DictionaryEntry entry in dict) {
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			} else if(value is IList list) {
				w.WriteStartArray();
				foreach(object item in list) {
					Write(w, item);
				}
				w.WriteEndArray();
			} else if(value is float f) {
				w.WriteNumberValue(f);
			} else if(value is double d) {
				w.WriteNumberValue(d);
			} else if(value is int || value is long) {
				w.WriteNumberValue(Convert.ToInt64(value));
			} else {
				w.WriteStringValue(value.ToString());
			}
		}
	}
}
