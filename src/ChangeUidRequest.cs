/*
 * Body for "account/changeUid", carrying a uid and a data string under the JSON keys "uid" and
 * "data". Deserialize parses text and defers to DeserializeJson, which returns null for a null
 * object. Serialize writes the same two keys back.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ChangeUidRequest : AbstractRequest
{

    public string uid;

    public string data;

    public ChangeUidRequest()
    {
    }


    public ChangeUidRequest(string uid, string data)
    {
        this.uid = uid;
        this.data = data;
    }


    public static ChangeUidRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static ChangeUidRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new ChangeUidRequest
        {
            uid = source.GetString("uid"),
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
                "uid", uid
            }, 
            {
                "data", data
            }
        };
    }


    /// <summary>
    /// This is only the relative path; the body is the uid/data pair from SerializeJson.
    /// </summary>
    public override string url
    {
        get
        {
            return "account/changeUid";
        }
    }
}
