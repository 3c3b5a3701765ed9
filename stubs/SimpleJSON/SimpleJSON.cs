// Stand-in for SimpleJSON (not on NuGet): JSON.Parse and a read-only JSONNode over System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone(), true);
            }
        }
    }

    // A node of parsed JSON; a missing key or index gives an empty node (Value "", cast null, AsInt 0).
    public class JSONNode
    {
        /// <summary>
        /// One class wraps every kind of JSON value and nothing can be written back. In SimpleJSON,
        /// JSONNode is abstract, with JSONObject, JSONArray and other subclasses, and its indexers
        /// and Value can be set.
        /// </summary>
        private readonly JsonElement element;
        private readonly bool exists;

        internal JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        private static readonly JSONNode Missing = new JSONNode(default(JsonElement), false);

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child, true);
                }
                return Missing;
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength())
                {
                    return new JSONNode(element[aIndex], true);
                }
                return Missing;
            }
        }

        // Text of a value: strings unquoted, numbers and booleans as written, "" when missing or null.
        public string Value
        {
            get
            {
                if (!exists || element.ValueKind == JsonValueKind.Null)
                {
                    return "";
                }
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }

        public int AsInt
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return (int)d;
                }
                return element.ValueKind == JsonValueKind.True && exists ? 1 : 0;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null || !d.exists ? null : d.Value;
        }

        public override string ToString()
        {
            return exists ? element.GetRawText() : "";
        }
    }
}
