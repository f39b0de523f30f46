/*
 * Reports a finished level to "game/lvlDone" as four JSON keys: level number, Campaign enum, win
 * flag and score. The campaign travels as its enum name passed through
 * Utils.EncodeNonAsciiCharacters. It is decoded with the matching Utils call before Enum.Parse, so
 * both sides must use the same pair.
 */
using System;
using Boomlagoon.JSON;

public class LevelDoneRequest : AbstractRequest
{
    public int level;

    public Campaign campaign;

    public bool win;

    public int scores;


    public LevelDoneRequest()
    {
    }


    public LevelDoneRequest(int level, Campaign campaign, bool win, int scores)
    {
        this.level = level;
        this.campaign = campaign;
        this.win = win;
        this.scores = scores;
    }


    public static LevelDoneRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static LevelDoneRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new LevelDoneRequest
        {
            level = (int)source.GetLong("level"),
            campaign = (Campaign) Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"))),
            win = source.GetBoolean("win"),
            scores = (int)source.GetLong("scores")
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
                "level", level
            }, 
            {
                "campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString())
            }, 
            {
                "win", win
            }, 
            {
                "scores", scores
            }
        };
    }


    public override string url
    {
        get
        {
            return "game/lvlDone";
        }
    }
}
