/*
 * Request that cancels the game for one player token. The body is an empty JSON object, and the
 * token appears only in the url path.
 */
using Boomlagoon.JSON;

public class CancelGameRequest : AbstractRequest
{
    string playerToken;

    public CancelGameRequest()
    {
    }


    public CancelGameRequest(string token)
    {
        this.playerToken = token;
    }


    public static CancelGameRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static CancelGameRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // The token is not part of the JSON, so a rebuilt request has none, and its url becomes
        // "game/player//cancel".
        return new CancelGameRequest();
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
            return "game/player/" + playerToken + "/cancel";
        }
    }
}
