/*
 * Reads a gift reply made of sender, target uid, gift type, a numeric result and an optional list
 * of bonuses, each parsed through BonusResponse. The type arrives as a GiftType member name, which
 * Utils decodes before Enum.Parse reads it; Enum.Parse throws on an unknown name.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GiftResponse : RequestDecoder<GiftResponse> {

    public string sender;
    public string uid;
    public GiftType type;
    // The reply to a sent gift: result 0 is success, with the bonuses it earned.
    public int result;
    public List<BonusResponse> bonuses;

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
        result.type = (GiftType) System.Enum.Parse(typeof(GiftType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"))); 
        result.result = (int) source.GetLong("result");
        JSONArray bonuses = source.GetArray("bonuses");
        if (bonuses != null)
        {
            result.bonuses = new List<BonusResponse>();
            // Each array element is read as an object. An empty array yields an empty list, while
            // a missing one leaves bonuses null.
            foreach (JSONValue element in bonuses)
                result.bonuses.Add(BonusResponse.DeserializeJson(element.Obj));
        }
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        // Writes only sender, uid and type; result and bonuses are not written.
        JsonObject result = new JsonObject();
        result.Add("sender", sender); 
        result.Add("uid", uid); 
        result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString())); 
        return result;
    }
}
