// Stand-in for the SimpleJSON library: a JSON tree of objects, arrays and plain values. Parsing is
// handed on to System.Text.Json; ToString writes compact JSON.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        public virtual JSONNode this[string key] { get { return null; } set { } }
        public virtual JSONNode this[int index] { get { return null; } set { } }
        public virtual string Value { get { return string.Empty; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public void Add(JSONNode item)
        {
            Add(null, item);
        }

        public virtual IEnumerator<JSONNode> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
        }

        public float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
        }

        public bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }

        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return From(doc.RootElement);
            }
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Add(p.Name, From(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(From(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                default:
                    return new JSONData(e.GetRawText(), false);
            }
        }

        internal static string Quote(string s)
        {
            return JsonSerializer.Serialize(s, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

    public class JSONClass : JSONNode
    {
        private List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                int i = items.FindIndex(kv => kv.Key == key);
                // A missing key gives null here, whereas SimpleJSON gives a lazy-creator node that
                // compares equal to null but reads as an empty value, so a chained read such as
                // node["x"].AsInt throws here instead of giving 0.
                return i < 0 ? null : items[i].Value;
            }
            set { Add(key, value); }
        }

        public override JSONNode this[int index]
        {
            get { return index < 0 || index >= items.Count ? null : items[index].Value; }
            set { items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
        }

        public override int Count { get { return items.Count; } }

        /// <summary>Sets the value of key (a new key goes last); a null key adds under a fresh name.</summary>
        public override void Add(string key, JSONNode item)
        {
            key = key ?? System.Guid.NewGuid().ToString();
            int i = items.FindIndex(kv => kv.Key == key);
            if (i < 0)
            {
                items.Add(new KeyValuePair<string, JSONNode>(key, item));
            }
            else
            {
                items[i] = new KeyValuePair<string, JSONNode>(key, item);
            }
        }

        /// <summary>Removes key; used by the data store.</summary>
        public void Remove(string key)
        {
            // Nothing is returned here, unlike SimpleJSON, whose Remove hands back the removed
            // node, or null for a missing key.
            items.RemoveAll(kv => kv.Key == key);
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            foreach (var kv in items)
            {
                yield return kv.Value;
            }
        }

        public override string ToString()
        {
            var parts = items.ConvertAll(kv => Quote(kv.Key) + ":" + (kv.Value == null ? "null" : kv.Value.ToString()));
            return "{" + string.Join(",", parts) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            // An index out of range gives null here, whereas SimpleJSON gives a lazy-creator node,
            // as it does for a missing key.
            get { return index < 0 || index >= items.Count ? null : items[index]; }
            // An index out of range throws here, whereas SimpleJSON's setter appends the value
            // instead.
            set { items[index] = value; }
        }

        public override int Count { get { return items.Count; } }

        public override void Add(string key, JSONNode item)
        {
            items.Add(item);
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items.ConvertAll(n => n == null ? "null" : n.ToString())) + "]";
        }
    }

    public class JSONData : JSONNode
    {
        private string data;
        private bool quoted;

        public JSONData(string value) : this(value, true)
        {
        }

        internal JSONData(string value, bool quoted)
        {
            data = value;
            this.quoted = quoted;
        }

        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), false)
        {
        }

        public JSONData(float value) : this(value.ToString("R", CultureInfo.InvariantCulture), false)
        {
        }

        public JSONData(bool value) : this(value ? "true" : "false", false)
        {
        }

        public override string Value
        {
            get { return data; }
            set { data = value; quoted = true; }
        }

        public override string ToString()
        {
            return quoted ? Quote(data) : data;
        }
    }
}
