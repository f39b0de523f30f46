/*
 * Asks game/play to start a game of a given type with a friend, sending four JSON keys that match
 * the field names. Deserialize and DeserializeJson rebuild the request from text or from a parsed
 * object, and Serialize writes the same four keys back out.
 */
using Boomlagoon.JSON;

public class AskForGameRequest : AbstractRequest 
{
    public string gameType;
    public string friendEmail;
    public string ip;
    public int protocolVersion;

    public AskForGameRequest() {}

    /// <summary>
    /// Unlike DuelRequest, the ip here comes from the caller rather than from Unity's network
    /// layer.
    /// </summary>
    public AskForGameRequest(string gameType,
        string friendEmail,
        string ip, 
        int protocolVersion) 
    {
        this.gameType = gameType;
        this.friendEmail = friendEmail;
        this.ip = ip;
        this.protocolVersion = protocolVersion;
    }

    public static AskForGameRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static AskForGameRequest DeserializeJson(JsonObject source)
    {
        // A null object from Deserialize's parse passes straight through as a null result, and no
        // key is read.
        if (source == null)
        {
            return null;
        }
        AskForGameRequest result = new AskForGameRequest();
        result.gameType = source.GetString("gameType");
        result.friendEmail = source.GetString("friendEmail");
        result.ip = source.GetString("ip");
        // Narrowed from long to int; a value outside the int range keeps only its low 32 bits in
        // an unchecked context.
        result.protocolVersion = (int) source.GetLong("protocolVersion");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("gameType", gameType); 
        result.Add("friendEmail", friendEmail); 
        result.Add("ip", ip); 
        result.Add("protocolVersion", protocolVersion); 
        return result;
    }

    public override string url
    {
        get
        {
            return "game/play";
        }
    }
}
