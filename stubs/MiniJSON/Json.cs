// Stand-in for MiniJSON (the small JSON reader and writer Unity projects copy in): the same
// Json.Serialize/Deserialize contract, handing on to System.Text.Json.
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
		/// <summary>
		/// Dictionary&lt;string, object&gt; for an object, List&lt;object&gt; for an array, long for a whole
		/// number that fits, double for any other number, string, bool, or null; null for bad input.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>
		/// Dictionaries as objects (keys by ToString), other collections as arrays, numbers, strings,
		/// bools and null as themselves; anything else as its ToString() text.
		/// </summary>
		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f when float.IsFinite(f): w.WriteNumberValue(f); break;
				case double d when double.IsFinite(d): w.WriteNumberValue(d); break;
				case float _:
				case double _: w.WriteNullValue(); break;
				case decimal m: w.WriteNumberValue(m); break;
				case int _: case long _: case short _: case sbyte _:
					w.WriteNumberValue(Convert.ToInt64(value)); break;
				case uint _: case ulong _: case ushort _: case byte _:
					w.WriteNumberValue(Convert.ToUInt64(value)); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry kv in dict)
					{
						w.WritePropertyName(kv.Key.ToString());
						Write(w, kv.Value);
					}
					w.WriteEndObject();
					break;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object item in list) Write(w, item);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(value.ToString()); break;
			}
		}
	}
}
