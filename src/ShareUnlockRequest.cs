/*
 * Request to "integration/unlock" carrying a source and a data string under the JSON keys "source"
 * and "data". Deserialize parses text and defers to DeserializeJson, which returns null for a null
 * object. Serialize writes the pair through SerializeJson.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ShareUnlockRequest : AbstractRequest
{
    public string source;

    public string data;

    public ShareUnlockRequest()
    {
    }


    public ShareUnlockRequest(string source, string data)
    {
        this.source = source;
        this.data = data;
    }


    public static ShareUnlockRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static ShareUnlockRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // Inside the initializer, the left-hand source names the new object's field, while
        // source.GetString still reads from the JSON parameter.
        return new ShareUnlockRequest
        {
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
            return "integration/unlock";
        }
    }
}
