// Stand-in for the JSONObject parser asset (global namespace); the parsing is handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>A parsed JSON value: fields and array items are JSONObjects too. Text that doesn't parse reads as null.</summary>
public class JSONObject
{
	readonly JToken token;

	JSONObject(JToken token)
	{
		this.token = token;
	}

	public JSONObject(string str) : this(str, -2, false, false)
	{
	}

	/// <summary>maxDepth, storeExcessLevels and strict are the asset's parse options; the whole text is parsed.</summary>
	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
	{
		try
		{
			token = string.IsNullOrEmpty(str) ? JValue.CreateNull() : ServiceStandIns.LocalStore.Parse(str) ?? JValue.CreateNull();
		}
		catch (JsonException)
		{
			token = JValue.CreateNull();
		}
	}

	/// <summary>Items of an array, fields of an object, 0 otherwise.</summary>
	public int Count => token is JContainer container ? container.Count : 0;

	public JSONObject this[int index] => token is JArray array && index >= 0 && index < array.Count ? new JSONObject(array[index]) : null;

	public JSONObject this[string name] => GetField(name);

	/// <summary>The field of an object, or null when there is none.</summary>
	public JSONObject GetField(string name)
	{
		JToken field = (token as JObject)?[name];
		return field == null ? null : new JSONObject(field);
	}

	public bool GetField(out int field, string name, int fallback)
	{
		JToken v = (token as JObject)?[name];
		bool found = v != null && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float);
		field = found ? (int)(double)v : fallback;
		return found;
	}

	public bool GetField(out bool field, string name, bool fallback)
	{
		JToken v = (token as JObject)?[name];
		bool found = v != null && v.Type == JTokenType.Boolean;
		field = found ? (bool)v : fallback;
		return found;
	}

	public bool GetField(out string field, string name, string fallback)
	{
		JToken v = (token as JObject)?[name];
		bool found = v != null && v.Type == JTokenType.String;
		field = found ? (string)v : fallback;
		return found;
	}

	/// <summary>The value as compact JSON.</summary>
	public override string ToString()
	{
		return token.ToString(Formatting.None);
	}
}
