// Stand-in for the MiniJSON helper: JSON text to and from Hashtable/ArrayList/string/double/bool/null, delegating the actual parsing and writing to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
	// Objects become Hashtable, arrays ArrayList, numbers double; null for null, empty or invalid text.
	public static object jsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json)) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement);
		}
		catch (JsonException) { return null; }
	}

	// Returns null when the value cannot be written (e.g. a non-finite number).
	public static string jsonEncode(object json)
	{
		try
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, json, 0);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
		catch (ArgumentException) { return null; }
		catch (InvalidOperationException) { return null; }
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToObject(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static void Write(Utf8JsonWriter w, object value, int depth)
	{
		if (depth > 64) throw new InvalidOperationException("Value nested too deeply (cycle?).");
		switch (value)
		{
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue(s); break;
			case bool b: w.WriteBooleanValue(b); break;
			case char c: w.WriteStringValue(c.ToString()); break;
			case float f: w.WriteNumberValue(f); break;
			case double d: w.WriteNumberValue(d); break;
			case decimal m: w.WriteNumberValue(m); break;
			case Enum en: w.WriteStringValue(en.ToString()); break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(w, entry.Value, depth + 1);
				}
				w.WriteEndObject();
				break;
			case IEnumerable list:
				w.WriteStartArray();
				foreach (object item in list) Write(w, item, depth + 1);
				w.WriteEndArray();
				break;
			default:
				if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
					w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				else if (value is ulong u) w.WriteNumberValue(u);
				else w.WriteStringValue(value.ToString());
				break;
		}
	}
}
