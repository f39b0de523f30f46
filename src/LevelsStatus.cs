/*
 * Reads per-campaign progress from JSON. The input has a "levels" object whose keys are Campaign
 * enum names. Each value holds a last level number and a map from level index to score. Parsing is
 * done by hand over the JSON object's pairs. Malformed keys make it throw rather than skip the
 * entry.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelsStatus
{
    /// <summary>
    /// Starts out empty, so JSON without a "levels" object still gives an empty map rather than
    /// null.
    /// </summary>
    public DictionaryFixed<Campaign, CampaignInfo> levels = new DictionaryFixed<Campaign, CampaignInfo>();

    public static LevelsStatus Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static LevelsStatus DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        LevelsStatus myInfo = new LevelsStatus();
        JsonObject levelsObj = source.GetObject("levels");
        if (levelsObj != null)
        {
            myInfo.levels = new DictionaryFixed<Campaign, CampaignInfo>();
            foreach (KeyValuePair<string, JSONValue> keyValuePair in levelsObj)
            {
                // Keys are decoded with Utils.DecodeEncodedNonAsciiCharacters before Enum.Parse.
                // This overload is case-sensitive and throws for a name that is not a Campaign
                // member.
                Campaign key = (Campaign) Enum.Parse(typeof (Campaign), Utils.DecodeEncodedNonAsciiCharacters(keyValuePair.Key));
                CampaignInfo value = CampaignInfo.DeserializeJson(keyValuePair.Value.Obj);
                myInfo.levels.Add(key, value);
            }
        }
        return myInfo;
    }
}

public class CampaignInfo
{
    public int lastLevel;
    /// <summary>
    /// Stays null when the JSON has no "levelScores" object, so callers must check it.
    /// </summary>
    public DictionaryFixed<int, int> levelScores;

    public static CampaignInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static CampaignInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        CampaignInfo myInfo = new CampaignInfo();
        myInfo.lastLevel = (int) source.GetLong("lastLevel");
        JsonObject levelScoresObj = source.GetObject("levelScores");
        if (levelScoresObj != null)
        {
            myInfo.levelScores = new DictionaryFixed<int, int>();
            foreach (KeyValuePair<string, JSONValue> keyValuePair in levelScoresObj)
            {
                // Leading plus signs are stripped, so "+12" becomes 12. Any other non-numeric key
                // makes int.Parse throw.
                var index = int.Parse(keyValuePair.Key.TrimStart(new char[] {'+'}));
                // Scores are read as JSON numbers of type long and cast to int.
                int value = (int) (keyValuePair.Value.Long);
                myInfo.levelScores.Add(index, value);
            }
        }
        return myInfo;
    }
}
