// Stand-in for the JSONObject library: a JSON value tree (object fields kept in order) parsed through System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;

	// The library writes text as it is; only quotes, backslashes and control characters are escaped.
	static readonly JsonSerializerOptions Written = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public JSONObject() { type = Type.OBJECT; }

	public JSONObject(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				Read(doc.RootElement);
		}
		catch (JsonException)
		{
			type = Type.NULL;
		}
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; n = e.GetDouble(); break;
			case JsonValueKind.True:
			case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}

	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return type == Type.OBJECT && i >= 0 ? list[i] : null;
	}

	public void AddField(string name, string val)
	{
		keys.Add(name);
		list.Add(new JSONObject(JsonSerializer.Serialize(val ?? "")));
	}


	public override string ToString()
	{
		switch (type)
		{
			case Type.OBJECT: return "{" + string.Join(",", keys.Select((k, i) => JsonSerializer.Serialize(k, Written) + ":" + list[i])) + "}";
			case Type.ARRAY: return "[" + string.Join(",", list) + "]";
			case Type.STRING: return JsonSerializer.Serialize(str, Written);
			case Type.NUMBER: return n.ToString("R", CultureInfo.InvariantCulture);
			case Type.BOOL: return b ? "true" : "false";
			default: return "null";
		}
	}
}
