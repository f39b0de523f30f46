/*
 * Holds a JSON array as an ordered list of values. JSONValue's parser fills it one Add at a time,
 * enumeration yields the values in that order, and ToString writes them back as compact JSON with
 * no spaces.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A JSON array of JSONValues.
    /// </summary>
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public int Length
        {
            get { return values.Count; }
        }

        /// <summary>
        /// Null when the text is empty, not valid JSON or not an array.
        /// </summary>
        public static JSONArray Parse(string jsonString)
        {
            JSONValue value = JSONValue.ParseText(jsonString);
            return value != null && value.Type == JSONValueType.Array ? value.Array : null;
        }

        public void Add(JSONValue value)
        {
            values.Add(value);
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            foreach (JSONValue value in values)
            {
                // The builder holds only "[" until the first value is written, so any greater
                // length means a comma is needed. For example, values 1 and a null entry give
                // "[1,null]".
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }
                sb.Append(value == null ? "null" : value.ToString());
            }
            return sb.Append(']').ToString();
        }
    }
}
