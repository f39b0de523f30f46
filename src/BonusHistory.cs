/*
 * Records when a bonus was last used, a use counter and a flag, and round-trips them through JSON.
 * The date travels as text made by DateTime.ToString and read back by DateTime.Parse, and both use
 * the current culture.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class BonusHistory
{
    /// <summary>
    /// MinValue means no recorded use. It stays so when the stored date is missing, empty or cannot
    /// be parsed.
    /// </summary>
    public DateTime lastUsed = DateTime.MinValue;

    public int chainedUse;

    public bool oneTimeAllowed;

    public BonusHistory()
    {
    }


    public BonusHistory(DateTime lastUsed, int chainedUse)
    {
        this.lastUsed = lastUsed;
        this.chainedUse = chainedUse;
    }


    public static BonusHistory Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static BonusHistory DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var o = new BonusHistory();

        if (!string.IsNullOrEmpty(source.GetString("lastUsed")))
        {
            // A malformed date is logged and skipped, so the remaining fields still load.
            try
            {
                o.lastUsed = DateTime.Parse(source.GetString("lastUsed"));
            }
            catch (FormatException e)
            {
                Debug.Log("Wrong date format: " + source.GetString("lastUsed"));
            }
        }
        // The JSON number is read as a long and narrowed to int.
        o.chainedUse = (int)source.GetLong("chainedUse");
        o.oneTimeAllowed = source.GetBoolean("oneTimeAllowed");
        return o;
    }


    public string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        return new JsonObject
        {
            {
                "lastUsed", lastUsed.ToString()
            }, 
            {
                "chainedUse", (long)chainedUse
            }, 
            {
                "oneTimeAllowed", oneTimeAllowed
            }
        };
    }
}
