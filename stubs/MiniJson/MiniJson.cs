// Stand-in for MiniJSON (global class MiniJson): parsing and writing are handed to System.Text.Json and converted to MiniJSON's plain types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJson
{
	/// <summary>Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string,
	/// bool or null. Invalid JSON gives null.</summary>
	public static object Deserialize(string json)
	{
		if (json == null) return null;
		try {
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true })) {
				return Convert(doc.RootElement);
			}
		} catch (JsonException) {
			return null;
		}
	}

	/// <summary>Writes dictionaries, lists, strings, numbers, booleans and null as JSON; anything else as its
	/// string form.</summary>
	public static string Serialize(object obj)
	{
		using (MemoryStream stream = new MemoryStream()) {
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object Convert(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object: {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
			return dict;
		}
		case JsonValueKind.Array: {
			List<object> list = new List<object>();
			foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
			return list;
		}
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: {
			long l;
			string raw = e.GetRawText();
			if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
			return e.GetDouble();
		}
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	private static void Write(Utf8JsonWriter w, object value)
	{
		if (value == null) { w.WriteNullValue(); return; }
		if (value is string) { w.WriteStringValue((string)value); return; }
		if (value is bool) { w.WriteBooleanValue((bool)value); return; }
		if (value is char) { w.WriteStringValue(value.ToString()); return; }
		if (value is IDictionary) {
			w.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				w.WritePropertyName(entry.Key.ToString());
				Write(w, entry.Value);
			}
			w.WriteEndObject();
			return;
		}
		if (value is IEnumerable) {
			w.WriteStartArray();
			foreach (object item in (IEnumerable)value) Write(w, item);
			w.WriteEndArray();
			return;
		}
		switch (System.Convert.GetTypeCode(value)) {
		case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
		case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
			w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			return;
		case TypeCode.UInt64:
			w.WriteNumberValue((ulong)value);
			return;
		case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
			w.WriteNumberValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
			return;
		}
		w.WriteStringValue(value.ToString());
	}
}
