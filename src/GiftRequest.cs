/*
 * Sends a gift of one type to a list of user ids through integration/gift. The gift type enum is
 * stored as its name string from construction on. JSON therefore holds and returns plain text, and
 * DeserializeJson never converts it back to GiftType.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GiftRequest : AbstractRequest 
{
    public List<string> uids;
    public string source;
    public string giftType;

    public GiftRequest() {}

    public GiftRequest(List<string> uids, string source, GiftType giftType) 
    {
        // Keeps the caller's list itself, so later changes to that list show up in what Serialize
        // writes.
        this.uids = uids;
        this.source = source;
        this.giftType = giftType.ToString();
    }

    public static GiftRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GiftRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GiftRequest result = new GiftRequest();
        JSONArray uidsArray = source.GetArray("uids");
        // A missing uids array leaves uids null rather than empty. SerializeJson then omits the
        // key, so the absence survives a round trip.
        if (uidsArray != null)
        {
            result.uids = new List<string>();
            foreach (JSONValue element in uidsArray)
            {
                string uid = element.Str;
                result.uids.Add(uid);
            }
        }
        result.source = source.GetString("source");
        result.giftType = source.GetString("giftType");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        if (uids != null)
        {
            JSONArray uidsArray = new JSONArray();
            foreach (string uid in uids)
            {
                uidsArray.Add(uid.ToString()); 
            }
            result.Add("uids", uidsArray); 
        }
        result.Add("source", source); 
        result.Add("giftType", giftType); 
        return result;
    }

    public override string url
    {
        get
        {
            return "integration/gift";
        }
    }
}
