// Replacement for SimpleJSON: a read-only JSON tree over System.Text.Json, with the members src/ uses.
// A missing key or index gives a node whose AsInt and AsFloat are 0, whose string is null and whose
// AsArray is empty.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return JSONNode.Wrap(doc.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        // ValueKind is Undefined for a missing node.
        protected readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        internal static JSONNode Wrap(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);
        }

        public JSONNode this[string key]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v))
                {
                    return Wrap(v);
                }
                return new JSONNode(default);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
                {
                    return Wrap(element[index]);
                }
                return new JSONNode(default);
            }
        }

        // Numbers as they are written, strings as their text, objects and arrays as JSON, missing or null as null.
        private string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Undefined:
                    case JsonValueKind.Null:
                        return null;
                    case JsonValueKind.String:
                        return element.GetString();
                    default:
                        return element.GetRawText();
                }
            }
        }

        private double AsDouble
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Number)
                {
                    return element.GetDouble();
                }
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray ?? new JSONArray(default); }
        }

        /// <summary>
        /// Returns Value, so a string node gives its bare text and a missing or null node gives
        /// null; SimpleJSON's own ToString writes the node out as JSON text, with strings in
        /// quotes.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        public static implicit operator string(JSONNode node)
        {
            return (object)node == null ? null : node.Value;
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }

        public int Count
        {
            get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
        }
    }
}
