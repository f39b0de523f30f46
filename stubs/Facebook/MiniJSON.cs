// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json decoder.
using System;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null;
        /// null also when the text is not JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return JsonTextParser.Parse(json);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
