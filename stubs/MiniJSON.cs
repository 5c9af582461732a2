// Stands in for the MiniJSON decoder the game calls (MiniJSON.jsonDecode); hands the parsing on to
// System.Text.Json and only maps the result to MiniJSON's shapes: Hashtable for objects, ArrayList
// for arrays, double for every number, string, bool and null. Invalid JSON gives null.
using System.Collections;
using System.Globalization;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Map(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Map(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = Map(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Map(item));
				return list;
			case JsonValueKind.Number:
				double d;
				return e.TryGetDouble(out d) ? d : double.Parse(e.GetRawText(), CultureInfo.InvariantCulture);
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
