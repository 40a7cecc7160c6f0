// Replacement for the SimpleJSON parser, written from the app's callers; it parses with System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.Parse(text);
    }

    // A value node (string, number, bool), or an empty node for a missing key, a JSON null or text
    // that is not JSON. Arrays and objects are the subclasses below.
    public class JSONNode
    {
        // A string's text, a number's or bool's JSON text, a container's JSON text; null when empty.
        internal readonly string text;
        internal static readonly JSONNode Empty = new JSONNode(null);
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        internal JSONNode(string text) { this.text = text; }

        public static JSONNode Parse(string text)
        {
            if (text == null) return Empty;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text, Options))
                    return From(doc.RootElement);
            }
            catch (JsonException)
            {
                return Empty;
            }
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Array:
                    var array = new JSONArray(e.GetRawText());
                    foreach (JsonElement item in e.EnumerateArray()) array.items.Add(From(item));
                    return array;
                case JsonValueKind.Object:
                    var obj = new JSONObject(e.GetRawText());
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Set(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.String:
                    return new JSONNode(e.GetString());
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return Empty;
                default:
                    return new JSONNode(e.GetRawText());
            }
        }

        public virtual JSONNode this[int index] => Empty;
        public virtual JSONNode this[string key] => Empty;
        public virtual int Count => 0;

        public override string ToString() => text ?? "";

        static bool Number(string s, out double d) =>
            double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);

        // Value comparison: numerically when both sides are numbers, else by text. An empty node
        // equals only null or another empty node.
        static bool Same(JSONNode a, object b)
        {
            string x = a?.text;
            string y = b is JSONNode n ? n.text
                : b is bool f ? (f ? "true" : "false")
                : b is System.IFormattable v ? v.ToString(null, CultureInfo.InvariantCulture)
                : b?.ToString();
            if (x == null || y == null) return x == y;
            return Number(x, out double dx) && Number(y, out double dy) ? dx == dy : x == y;
        }

        public override bool Equals(object obj) => Same(this, obj);

        public override int GetHashCode() =>
            text == null ? 0 : Number(text, out double d) ? d.GetHashCode() : text.GetHashCode();

        // One pair per operand shape, so that node == 0, text != node, node == null and
        // array == null each have a single best operator.
        public static bool operator ==(JSONNode a, JSONNode b) => Same(a, b);
        public static bool operator !=(JSONNode a, JSONNode b) => !Same(a, b);
        public static bool operator ==(JSONNode a, object b) => Same(a, b);
        public static bool operator !=(JSONNode a, object b) => !Same(a, b);
        public static bool operator ==(object a, JSONNode b) => Same(b, a);
        public static bool operator !=(object a, JSONNode b) => !Same(b, a);
        public static bool operator ==(JSONNode a, string b) => Same(a, b);
        public static bool operator !=(JSONNode a, string b) => !Same(a, b);
        public static bool operator ==(string a, JSONNode b) => Same(b, a);
        public static bool operator !=(string a, JSONNode b) => !Same(b, a);

        public static bool operator >(JSONNode a, int b) => Number(a?.text, out double d) && d > b;
        public static bool operator <(JSONNode a, int b) => Number(a?.text, out double d) && d < b;

        public static implicit operator string(JSONNode n) => n?.text;

        // A number, or a string holding one; a fraction is truncated. Anything else gives 0.
        public static implicit operator int(JSONNode n)
        {
            string s = n?.text;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            return Number(s, out double d) ? (int)d : 0;
        }

        // true, or a string "true" in any case; anything else gives false.
        public static implicit operator bool(JSONNode n) => bool.TryParse(n?.text, out bool b) && b;
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        internal JSONArray(string json) : base(json) { }

        public override JSONNode this[int index] =>
            index >= 0 && index < items.Count ? items[index] : Empty;

        public override int Count => items.Count;
    }

    // Members keep document order, so [int] reads the n-th value. A repeated key keeps its first
    // position and its last value.
    public class JSONObject : JSONNode
    {
        readonly List<string> keys = new List<string>();
        readonly List<JSONNode> values = new List<JSONNode>();

        internal JSONObject(string json) : base(json) { }

        internal void Set(string key, JSONNode value)
        {
            int i = keys.IndexOf(key);
            if (i >= 0) values[i] = value;
            else { keys.Add(key); values.Add(value); }
        }

        public override JSONNode this[int index] =>
            index >= 0 && index < values.Count ? values[index] : Empty;

        public override JSONNode this[string key]
        {
            get
            {
                int i = key == null ? -1 : keys.IndexOf(key);
                return i >= 0 ? values[i] : Empty;
            }
        }

        public override int Count => values.Count;
    }
}
