/*
 * Accepts a duel by posting its protocol number to integration/duel/accept as a one-key JSON
 * object, which Deserialize and DeserializeJson can also rebuild from text.
 */
using Boomlagoon.JSON;

public class DuelAccept : AbstractRequest
{
    public int protocol;

    public DuelAccept() {}

    public DuelAccept(int protocol) 
    {
        this.protocol = protocol;
    }

	public static DuelAccept Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static DuelAccept DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        DuelAccept result = new DuelAccept();
        // Narrowed from long to int; the key is named protocol, the same key DuelInvite uses.
        result.protocol = (int) source.GetLong("protocol");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("protocol", protocol); 
        return result;
    }

    public override string url
    {
        get
        {
            return "integration/duel/accept";
        }
    }
}
