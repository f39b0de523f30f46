// Stand-in for the classic JSON.JsonDecode helper (Hashtable/ArrayList/double/string/bool results).
using System;
using System.Collections;
using System.Collections.Generic;

public class JSON
{
    /// <summary>
    /// Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON.
    /// </summary>
    public static object JsonDecode(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            return Convert(JsonTextParser.Parse(json));
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static object Convert(object value)
    {
        var obj = value as Dictionary<string, object>;
        if (obj != null)
        {
            var table = new Hashtable();
            foreach (var pair in obj)
            {
                table[pair.Key] = Convert(pair.Value);
            }
            return table;
        }
        var list = value as List<object>;
        if (list != null)
        {
            var array = new ArrayList();
            foreach (object item in list)
            {
                array.Add(Convert(item));
            }
            return array;
        }
        if (value is long)
        {
            return (double)(long)value;
        }
        return value;
    }
}
