/*
 * Posts one chat message to chat/send with a position, the text, the room name and a MsgType. The
 * enum goes out as its member name through Utils.EncodeNonAsciiCharacters and comes back through
 * the matching decode and Enum.Parse, so both sides use the same member names.
 */
using Boomlagoon.JSON;

public class SendMessageRequest : AbstractRequest 
{
    public int pos;
    public string msg;
    public string rmNm;
    public MsgType type;
    
    public SendMessageRequest() {}


    public SendMessageRequest(int pos, string msg, string rmNm, MsgType type) 
    {
        this.pos = pos;
        this.msg = msg;
        this.rmNm = rmNm;
        this.type = type;
    }
    
    public static SendMessageRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static SendMessageRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SendMessageRequest result = new SendMessageRequest();
        result.pos = (int) source.GetLong("pos");
        result.msg = source.GetString("msg");
        result.rmNm = source.GetString("rmNm");
        // Enum.Parse throws on a name that is not a MsgType member, so one bad type value fails
        // the whole message parse.
        result.type = (MsgType) System.Enum.Parse(typeof(MsgType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"))); 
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
        result.Add("msg", msg); 
        result.Add("rmNm", rmNm); 
        result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString())); 
        return result;
    }

    public override string url
    {
        get
        {
            return "chat/send";
        }
    }
}
