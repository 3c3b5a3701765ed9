// Stand-in for the Facebook SDK's Util helper (Facebook.Unity): reads Graph replies with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public static class Util
    {
        // The entries of the reply's "data" list, each a Dictionary<string, object>; empty when absent.
        public static List<object> DeserializeScores(string raw)
        {
            Dictionary<string, object> reply = Deserialize(raw) as Dictionary<string, object>;
            object data;
            if (reply != null && reply.TryGetValue("data", out data) && data is List<object>)
            {
                return (List<object>)data;
            }
            return new List<object>();
        }

        // JSON text to Dictionary<string, object>, List<object>, string, long, double, bool or null.
        internal static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return ToObject(doc.RootElement);
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = ToObject(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
