// Stand-in for the GetField/str/n-style JSONObject library, built from JSON.JsonDecode's values.
using System;
using System.Collections;

public class JSONObject
{
    public string str;
    public float n;
    private readonly Hashtable fields;

    public JSONObject(object value)
    {
        fields = value as Hashtable;
        str = value as string;
        if (value is double || value is long)
        {
            n = Convert.ToSingle(value);
        }
    }

    /// <summary>
    /// Null when this is not an object or has no such field.
    /// </summary>
    public JSONObject GetField(string name)
    {
        return fields != null && fields.ContainsKey(name) ? new JSONObject(fields[name]) : null;
    }
}
