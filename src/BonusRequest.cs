/*
 * Body for the "bonus/report" call, carrying one bonus id as {"bonusId": ...}. Deserialize and
 * DeserializeJson rebuild it from text or from a parsed object, and a null object yields null.
 */
using Boomlagoon.JSON;

public class BonusRequest : AbstractRequest
{
    public string bonusId;

    public BonusRequest()
    {
    }


    public BonusRequest(string bonusId)
    {
        this.bonusId = bonusId;
    }


    public static BonusRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static BonusRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new BonusRequest
        {
            bonusId = source.GetString("bonusId")
        };
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject
        {
            {
                "bonusId", bonusId
            }
        };
    }


    /// <summary>
    /// This is only the relative path of the call; the body from Serialize holds just the bonus id.
    /// </summary>
    public override string url
    {
        get
        {
            return "bonus/report";
        }
    }
}
