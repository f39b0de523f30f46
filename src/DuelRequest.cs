/*
 * Asks integration/duel for a duel with the player given by uid, sending the protocol version and
 * an IP address as well. The three fields map one-to-one onto JSON keys.
 */
using Boomlagoon.JSON;

public class DuelRequest : AbstractRequest {
    public string uid;
    public int protocolVersion;
    public string ip;

    public DuelRequest() { }

    /// <summary>
    /// Reads the address from UnityEngine.Network.player, Unity's legacy networking API, so the
    /// request carries the local address as Unity reports it rather than one chosen by the caller.
    /// </summary>
    public DuelRequest(string uid, int protocolVersion)
    {
        this.uid = uid;
        this.protocolVersion = protocolVersion;
        this.ip = UnityEngine.Network.player.ipAddress;
    }

	public static DuelRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static DuelRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        DuelRequest result = new DuelRequest();
        result.uid = source.GetString("uid");
        result.protocolVersion = (int) source.GetLong("protocolVersion");
        // On the read path the ip comes from JSON instead, so a rebuilt request keeps whatever
        // address the JSON held.
        result.ip = source.GetString("ip");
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
        result.Add("protocolVersion", protocolVersion); 
        result.Add("ip", ip); 
        return result;
    }

    public override string url 
    {
        get {
            return "integration/duel";
        }
    }

	public override string ToString ()
	{
		return string.Format ("Uid: {0}, Protocol: {1}, IP: {2}", uid, protocolVersion, ip);
	}
}
