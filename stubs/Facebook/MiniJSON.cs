// Stand-in for the Facebook SDK's MiniJSON, on System.Text.Json: objects come back as
// Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Value(document.RootElement);
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
			case JsonValueKind.Array:
				return e.EnumerateArray().Select(Value).ToList();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return e.GetBoolean();
			default:
				return null;
			}
		}
	}
}
