/*
 * Best score for one level, stored as an int and written as a JSON long under "MaxScores";
 * CampaignProgress holds one of these per level index. The PintHelper push/pop pair around the
 * field keeps the member-name path balanced when CampaignProgress calls in for each entry.
 */
using Boomlagoon.JSON;

public class LevelProgress
{
    public int MaxScores;


    public LevelProgress()
    {
    }


    public LevelProgress(int maxScores)
    {
        MaxScores = maxScores;
    }


    public static LevelProgress Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static LevelProgress DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var o = new LevelProgress();

        PintHelper.PushMemberName("MaxScores");
        o.MaxScores = (int)source.GetLong("MaxScores");
        PintHelper.PopMemberName();

        return o;
    }


    public string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        var o = new JsonObject();
        PintHelper.PushMemberName("MaxScores");
        o.Add("MaxScores", (long)MaxScores);
        PintHelper.PopMemberName();
        return o;
    }
}
