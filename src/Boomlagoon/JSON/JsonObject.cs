/*
 * Keeps each pair in a list for output order and in a dictionary from key to list position for
 * lookup, and Add updates both together. Every typed getter goes through GetValue and then checks
 * the stored JSONValue's type, so a key holding the wrong type reads the same as a missing one.
 * Parse passes the text to JSONValue.ParseText and keeps only an object result. ToString writes
 * the list back out as JSON text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A JSON object: string keys to JSONValues, kept in the order they were added. A missing key
    /// reads as null (strings, objects, arrays), 0 (numbers) or false.
    /// </summary>
    public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        /// <summary>
        /// Pairs in insertion order; enumeration and ToString read this list directly.
        /// </summary>
        private readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();
        /// <summary>
        /// Maps each key to its index in values. Nothing removes entries, so every stored index
        /// stays valid.
        /// </summary>
        private readonly Dictionary<string, int> indexes = new Dictionary<string, int>();

        public JsonObject()
        {
        }

        public JsonObject(Dictionary<string, string> values)
        {
            foreach (var pair in values)
            {
                // Each string value reaches Add through an implicit conversion to JSONValue.
                Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Null when the text is empty, not valid JSON or not an object.
        /// </summary>
        public static JsonObject Parse(string jsonString)
        {
            JSONValue value = JSONValue.ParseText(jsonString);
            return value != null && value.Type == JSONValueType.Object ? value.Obj : null;
        }

        /// <summary>
        /// Adding a key that is already there replaces its value in place.
        /// </summary>
        public void Add(string key, JSONValue value)
        {
            int index;
            if (indexes.TryGetValue(key, out index))
            {
                // Overwriting at the old index keeps the key where it first appeared. For example,
                // adding a, then b, then a again still writes a first.
                values[index] = new KeyValuePair<string, JSONValue>(key, value);
                return;
            }
            // The index is taken before the append, so it equals the position that the next line
            // fills.
            indexes.Add(key, values.Count);
            values.Add(new KeyValuePair<string, JSONValue>(key, value));
        }

        public JSONValue GetValue(string key)
        {
            int index;
            // A missing key and a key stored with a null value both give null.
            return indexes.TryGetValue(key, out index) ? values[index].Value : null;
        }

        private JSONValue GetValue(string key, JSONValueType type)
        {
            JSONValue value = GetValue(key);
            // For example, GetString on a key holding a number gets null here and so returns null.
            return value != null && value.Type == type ? value : null;
        }

        private JSONValue GetNumberValue(string key)
        {
            JSONValue value = GetValue(key);
            // Both numeric kinds pass, so GetNumber and GetLong each accept either kind and leave
            // the conversion to JSONValue.
            return value != null && (value.Type == JSONValueType.Long || value.Type == JSONValueType.Number) ? value : null;
        }

        public string GetString(string key)
        {
            JSONValue value = GetValue(key, JSONValueType.String);
            return value != null ? value.Str : null;
        }

        public double GetNumber(string key)
        {
            JSONValue value = GetNumberValue(key);
            return value != null ? value.Number : 0;
        }

        public long GetLong(string key)
        {
            JSONValue value = GetNumberValue(key);
            return value != null ? value.Long : 0;
        }

        public bool GetBoolean(string key)
        {
            JSONValue value = GetValue(key, JSONValueType.Boolean);
            return value != null && value.Boolean;
        }

        public JsonObject GetObject(string key)
        {
            JSONValue value = GetValue(key, JSONValueType.Object);
            return value != null ? value.Obj : null;
        }

        /// <summary>
        /// Follows the keys through nested objects; null as soon as one is missing.
        /// </summary>
        public JsonObject GetObject(string[] path)
        {
            // An empty path returns this object itself.
            JsonObject obj = this;
            foreach (string key in path)
            {
                obj = obj.GetObject(key);
                if (obj == null)
                {
                    return null;
                }
            }
            return obj;
        }

        public JSONArray GetArray(string key)
        {
            JSONValue value = GetValue(key, JSONValueType.Array);
            return value != null ? value.Array : null;
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (var pair in values)
            {
                // A length above 1 means a pair already follows the opening brace, so commas go
                // only between pairs: {"a":1} becomes {"a":1,"b":2}.
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }
                // A null value is written as the literal null.
                sb.Append(JSONValue.Quote(pair.Key)).Append(':').Append(pair.Value == null ? "null" : pair.Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }
}
