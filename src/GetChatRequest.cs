/*
 * Asks chat/get for a room's chat, passing a position number and a room name under the JSON keys
 * pos and rmNm; DeserializeJson reads the same two keys back.
 */
using Boomlagoon.JSON;

public class GetChatRequest : AbstractRequest
{
    public int pos;
    public string rmNm;

    public GetChatRequest() {}

    /// <summary>
    /// lastPos becomes pos and room becomes rmNm, the key names SendMessageRequest also uses.
    /// </summary>
    public GetChatRequest(int lastPos, string room) 
    {
        pos = lastPos;
        rmNm = room;
    }

    public static GetChatRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GetChatRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GetChatRequest result = new GetChatRequest();
        result.pos = (int) source.GetLong("pos");
        result.rmNm = source.GetString("rmNm");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("pos", pos); 
        result.Add("rmNm", rmNm); 
        return result;
    }

    public override string url
    {
        get
        {
            return "chat/get";
        }
    }
}
