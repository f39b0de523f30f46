/*
 * Request to "integration/isFriendsOnline" with an empty JSON body. It has no fields, so
 * serialization always yields {}. Deserialization returns a new instance for any non-null object
 * and null for null.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class IsFriendsOnlineRequest : AbstractRequest
{
    public IsFriendsOnlineRequest()
    {
    }


    public static IsFriendsOnlineRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static IsFriendsOnlineRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new IsFriendsOnlineRequest();
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject();
    }

    public override string url
    {
        get
        {
            return "integration/isFriendsOnline";
        }
    }
}
