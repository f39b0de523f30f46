/*
 * Request to "integration/shareLevel" with a level number, a source and a data string under the
 * JSON keys "level", "source" and "data". DeserializeJson returns null for a null object and
 * otherwise reads all three, narrowing the level from long to int. SerializeJson writes them back.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ShareLevelRequest : AbstractRequest
{
    public int level;

    public string source;

    public string data;

    public ShareLevelRequest()
    {
    }


    public ShareLevelRequest(int level, string source, string data)
    {
        this.level = level;
        this.source = source;
        this.data = data;
    }


    public static ShareLevelRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    /// <summary>
    /// The parameter named source is the JSON object; it is separate from the source field that the
    /// initializer below sets.
    /// </summary>
    public static ShareLevelRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new ShareLevelRequest
        {
            level = (int)source.GetLong("level"),
            source = source.GetString("source"),
            data = source.GetString("data")
        };
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject
        {
            {
                "level", level
            }, 
            {
                "source", source
            }, 
            {
                "data", data
            }
        };
    }


    public override string url
    {
        get
        {
            return "integration/shareLevel";
        }
    }
}
