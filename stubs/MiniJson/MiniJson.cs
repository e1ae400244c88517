// Stand-in for MiniJSON (global class MiniJson): parsing is handed to System.Text.Json and converted to MiniJSON's plain types.
using System.Collections.Generic;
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
}
