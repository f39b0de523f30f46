/*
 * Requests account/playerInfo with an empty JSON object as its body, since the class has no
 * fields.
 */
using Boomlagoon.JSON;

public class PlayerInfoRequest : AbstractRequest {

    public PlayerInfoRequest() {}

    public static PlayerInfoRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static PlayerInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // Any non-null object, whatever its keys, yields a fresh empty request.
        return new PlayerInfoRequest();
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        // Builds a new empty object each time, so Serialize gives the text of an empty JSON
        // object.
        return new JsonObject();
    }

    public override string url
    {
        get
        {
            return "account/playerInfo";
        }
    }
}
