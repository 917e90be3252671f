// Stand-in for the JSON parser of the "easy" bundle (easy.JSON; only its JSONStructAttribute is in src/).
// Parsing is handed to System.Text.Json; the result is converted to the parser's shapes: Hashtable for objects,
// ArrayList for arrays, string, bool, null, whole numbers boxed as int (long when too large), other numbers as double.
using System.Collections;
using System.Globalization;
using System.Text.Json;

namespace easy
{
	public class JSON
	{
		public static object JsonDecode(string json, ref bool success)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
				{
					object result = Convert(doc.RootElement);
					success = true;
					return result;
				}
			}
			catch (JsonException)
			{
				success = false;
				return null;
			}
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
						table[p.Name] = Convert(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
					{
						int i;
						long l;
						if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
							return i;
						if (long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
							return l;
					}
					return e.GetDouble();
				default:
					return null;
			}
		}
	}
}
