// Stand-in for the JSONObject and MiniJSON helper scripts: both hand the parsing on to
// System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    public JSONObject(string json)
    {
        element = JsonDocument.Parse(json).RootElement;
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
    }

    public JSONObject GetField(string name)
    {
        return element.TryGetProperty(name, out JsonElement field) ? new JSONObject(field) : null;
    }

    public string str
    {
        get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); }
    }

    public float n
    {
        get { return element.ValueKind == JsonValueKind.Number ? (float)element.GetDouble() : 0f; }
    }
}

public static class MiniJsonExtensions
{
    public static Dictionary<string, object> HashtableFromJson(this string json)
    {
        return (Dictionary<string, object>)Value(JsonDocument.Parse(json).RootElement);
    }

    private static object Value(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> obj = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    obj[p.Name] = Value(p.Value);
                }
                return obj;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Value(item));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
