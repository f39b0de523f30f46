/*
 * Stores per-level progress keyed by level index, plus the highest unlocked index, and converts
 * both to and from JSON. Each field and each dictionary entry is handled between
 * PintHelper.PushMemberName and PopMemberName. While a value is read or written, the pushed names
 * form a path such as "levelProgress" then "3". Every push is paired with a pop, so the stack ends
 * as it started.
 */
using Boomlagoon.JSON;

public class CampaignProgress
{
    public DictionaryFixed<int, LevelProgress> levelProgress = new DictionaryFixed<int, LevelProgress>();
    public pint maxUnlockedLevelIndex = 0;

    public CampaignProgress()
    {
    }


    public static CampaignProgress Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static CampaignProgress DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var o = new CampaignProgress();

        PintHelper.PushMemberName("levelProgress");
        var levelProgress = source.GetObject("levelProgress");
        if (levelProgress != null)
        {
            o.levelProgress = new DictionaryFixed<int, LevelProgress>();
            foreach (var kvp in levelProgress)
            {
                // Leading plus signs are stripped before parsing, so "+12" and "12" both give 12.
                // A non-numeric key makes int.Parse throw.
                int k = int.Parse(kvp.Key.TrimStart(new char[] { '+' }));
                PintHelper.PushMemberName(k.ToString());
                var v = LevelProgress.DeserializeJson(kvp.Value.Obj);
                PintHelper.PopMemberName();
                o.levelProgress.Add(k, v);
            }
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("maxUnlockedLevelIndex");
        // The value is read with GetValue and pint.Parse, the counterpart of the EncryptForSave
        // output that SerializeJson writes.
        o.maxUnlockedLevelIndex = pint.Parse(source.GetValue("maxUnlockedLevelIndex"));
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
        PintHelper.PushMemberName("levelProgress");
        if (levelProgress != null)
        {
            var levelProgressJson = new JsonObject();
            foreach (var kvp in levelProgress)
            {
                PintHelper.PushMemberName(kvp.Key.ToString());
                // Keys are written with int.ToString, so no plus sign appears in saved output.
                levelProgressJson.Add(kvp.Key.ToString(), kvp.Value.SerializeJson());
                PintHelper.PopMemberName();
            }
            o.Add("levelProgress", levelProgressJson);
        }
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("maxUnlockedLevelIndex");
        o.Add("maxUnlockedLevelIndex", maxUnlockedLevelIndex.EncryptForSave());
        PintHelper.PopMemberName();
        return o;
    }
}
