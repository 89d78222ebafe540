// Stand-in for LitJson: JsonMapper.ToObject parses with System.Text.Json into JsonData (an object, array or value).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (var doc = JsonDocument.Parse(json)) return JsonData.From(doc.RootElement);
        }
    }

    /// <summary>A parsed JSON value: an object (also an IDictionary of its members), an array, or a value.</summary>
    public class JsonData : IDictionary
    {
        OrderedDictionary obj;
        List<JsonData> arr;
        string text;

        internal static JsonData From(JsonElement e)
        {
            var d = new JsonData();
            switch (e.ValueKind)
            {
                case JsonValueKind.Null: return null;
                case JsonValueKind.Object:
                    d.obj = new OrderedDictionary();
                    foreach (var p in e.EnumerateObject()) d.obj[p.Name] = From(p.Value);
                    break;
                case JsonValueKind.Array:
                    d.arr = new List<JsonData>();
                    foreach (var v in e.EnumerateArray()) d.arr.Add(From(v));
                    break;
            }
            // Objects and arrays also keep their raw JSON here, so ToString gives that JSON, where
            // LitJson gives "JsonData object" or "JsonData array".
            d.text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            return d;
        }

        public bool IsObject { get { return obj != null; } }
        public bool IsArray { get { return arr != null; } }
        public int Count { get { return obj != null ? obj.Count : arr.Count; } }

        /// <summary>
        /// A missing key gives null here, where LitJson's JsonData throws KeyNotFoundException.
        /// </summary>
        public JsonData this[string key] { get { return (JsonData)obj[key]; } }
        public JsonData this[int index] { get { return arr[index]; } }

        /// <summary>A value's text (a string without quotes); an object's or array's JSON.</summary>
        public override string ToString() { return text; }

        /// <summary>
        /// Any value converts here, a number as its raw JSON text; LitJson throws
        /// InvalidCastException unless the value is a string.
        /// </summary>
        public static explicit operator string(JsonData d) { return d.text; }

        // IDictionary over an object's members (LitJson's JsonData is one).
        IDictionary D { get { return obj; } }
        object IDictionary.this[object key] { get { return D[key]; } set { D[key] = value; } }
        ICollection IDictionary.Keys { get { return D.Keys; } }
        ICollection IDictionary.Values { get { return D.Values; } }
        bool IDictionary.IsReadOnly { get { return D.IsReadOnly; } }
        bool IDictionary.IsFixedSize { get { return D.IsFixedSize; } }
        void IDictionary.Add(object key, object value) { D.Add(key, value); }
        void IDictionary.Clear() { D.Clear(); }
        bool IDictionary.Contains(object key) { return D.Contains(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return D.GetEnumerator(); }
        void IDictionary.Remove(object key) { D.Remove(key); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return D; } }
        void ICollection.CopyTo(System.Array array, int index) { D.CopyTo(array, index); }
        IEnumerator IEnumerable.GetEnumerator() { return D.GetEnumerator(); }
    }
}
