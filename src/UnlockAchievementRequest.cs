/*
 * Sends a stat name and a value to integration/unlockStat under the JSON keys stat_name and value.
 */
using Boomlagoon.JSON;

public class UnlockAchievementRequest : AbstractRequest {
    public string stat_name; 
    public int value;

    public UnlockAchievementRequest() {}

    /// <summary>
    /// value defaults to 1, so new UnlockAchievementRequest("wins") sends value 1; the statName
    /// argument goes into the stat_name field and key.
    /// </summary>
    public UnlockAchievementRequest(string statName, int value = 1)
    {
        this.stat_name = statName;
        this.value = value;
    }

	public static UnlockAchievementRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static UnlockAchievementRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        UnlockAchievementRequest result = new UnlockAchievementRequest();
        result.stat_name = source.GetString("stat_name");
        // Narrowed from long to int, so an out-of-range value wraps in an unchecked context.
        result.value = (int) source.GetLong("value");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("stat_name", stat_name); 
        result.Add("value", value); 
        return result;
    }

    public override string url
    {
        get
        {
            return "integration/unlockStat";
        }
    }
}
