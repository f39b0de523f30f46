using Boomlagoon.JSON;

/// <summary>
/// One received gift: its sender, uid and GiftType.
/// </summary>
public class GiftResponse : RequestDecoder<GiftResponse> {

    public string sender;
    public string uid;
    public GiftType type;

    public GiftResponse() {}

	public static GiftResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GiftResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GiftResponse result = new GiftResponse();
        result.sender = source.GetString("sender");
        result.uid = source.GetString("uid");
        // The type arrives as an enum name with non-ASCII characters encoded. A missing or unknown
        // name makes Enum.Parse throw.
        result.type = (GiftType) System.Enum.Parse(typeof(GiftType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"))); 
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("sender", sender); 
        result.Add("uid", uid); 
        result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString())); 
        return result;
    }
}
