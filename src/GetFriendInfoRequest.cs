/*
 * Asks integration/friendInfo about one user by uid, together with a source string, both sent as
 * JSON keys of the same names and read back the same way.
 */
using Boomlagoon.JSON;

public class GetFriendInfoRequest : AbstractRequest
{
    public string uid;
    public string source;

    public GetFriendInfoRequest() {}

    public GetFriendInfoRequest(string uid, string source) 
    {
        this.uid = uid;
        this.source = source;
    }

    public static GetFriendInfoRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GetFriendInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GetFriendInfoRequest result = new GetFriendInfoRequest();
        result.uid = source.GetString("uid");
        // Here result.source is the string field, while the bare source is the JsonObject
        // parameter whose name matches it.
        result.source = source.GetString("source");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("uid", uid); 
        result.Add("source", source); 
        return result;
    }

    public override string url
    {
        get
        {
            return "integration/friendInfo";
        }
    }
}
