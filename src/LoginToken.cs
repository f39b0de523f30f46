/*
 * Holds a login token string, a data string, a list of bonuses and a giftAfter number. Bonuses are
 * read and written through BonusResponse's own JSON methods, so both classes depend on the same
 * bonus object layout.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LoginToken : RequestDecoder<LoginToken> {
    public string loginToken;
    public string data;
    public List<BonusResponse> bonuses;
    public long giftAfter;

    public LoginToken() { }

	public static LoginToken Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static LoginToken DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        LoginToken result = new LoginToken();
        result.loginToken = source.GetString("loginToken");
        result.data = source.GetString("data");
        JSONArray bonusesArray = source.GetArray("bonuses");
        // A missing bonuses array leaves bonuses null. SerializeJson writes the key only when the
        // list exists, so a rebuilt token stays without it.
        if (bonusesArray != null)
        {
            result.bonuses = new List<BonusResponse>();
            foreach (JSONValue element in bonusesArray)
            {
                BonusResponse bonus = BonusResponse.DeserializeJson(element.Obj)  ;
                result.bonuses.Add(bonus);
            }
        }
        // giftAfter stays a long, unlike amount and day, which BonusResponse narrows to int.
        result.giftAfter = source.GetLong("giftAfter");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("loginToken", loginToken); 
        result.Add("data", data); 
        if (bonuses != null)
        {
            JSONArray bonusesArray = new JSONArray();
            foreach (BonusResponse bonus in bonuses)
            {
                bonusesArray.Add(bonus.SerializeJson()); 
            }
            result.Add("bonuses", bonusesArray); 
        }
        result.Add("giftAfter", giftAfter); 
        return result;
    }

	/// <summary>
	/// Includes the loginToken value in full but not the bonuses.
	/// </summary>
	public override string ToString ()
	{
        return string.Format("LoginToken: {0}, Data: {1}, GiftAfter: {2}", loginToken, data, giftAfter);
	}
}
