/*
 * A statistics event sent to GlobalSetup.StatisticsPath, holding gold, an event name, level name
 * and index, a local date string, two Unity clocks and a partner name. The int and string
 * constructors stamp the partner, date and clocks when the object is created. The default
 * constructor leaves them empty for DeserializeJson to fill. Integers travel as long and floats as
 * double.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class GameStat : AbstractRequest
{
    public int gold;
    public string evnt;
    public string levelName;
    public int levelIndex;
    public float time;
    public string date;
    public float sceneTime;
    public string partner;

    public GameStat()
    {
    }


    /// <summary>
    /// The int argument is only there to select this stamping overload, which the
    /// GameStateReportType constructor reuses.
    /// </summary>
    public GameStat(int dummy)
    {
        // The partner is looked up only when both the integration service and the payment service
        // exist; otherwise it stays null.
        if (IntegrationService.IntegrationServiceExists() && IntegrationService.PaymentServiceExists())
        {
            this.partner = The.IntegrationService.PaymentService.GetPartnerName();
        }
        // The date is day-first with a 12-hour clock and an AM/PM designator, in local time and
        // the current culture.
        date = DateTime.Now.ToString("dd/MM/yyyy h:mm tt");
        // realtimeSinceStartup is unscaled time since startup, while Time.time is the scaled game
        // time at the start of the frame.
        time = Time.realtimeSinceStartup;
        sceneTime = Time.time;
    }


    /// <summary>
    /// Chains to the int constructor, so evnt stays null.
    /// </summary>
    public GameStat(GameStateReportType type) : this(0)
    {
    }


    public GameStat(string evnt)
    {
        if (IntegrationService.IntegrationServiceExists() && IntegrationService.PaymentServiceExists())
        {
            this.partner = The.IntegrationService.PaymentService.GetPartnerName();
        }
        date = DateTime.Now.ToString("dd/MM/yyyy h:mm tt");
        this.evnt = evnt;
        time = Time.realtimeSinceStartup;
        sceneTime = Time.time;
    }


    public static GameStat Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static GameStat DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        return new GameStat
        {
            gold = (int)source.GetLong("gold"),
            evnt = source.GetString("evnt"),
            levelName = source.GetString("levelName"),
            levelIndex = (int)source.GetLong("levelIndex"),
            time = (float)source.GetNumber("time"),
            date = source.GetString("date"),
            sceneTime = (float)source.GetNumber("sceneTime"),
            partner = source.GetString("partner")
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
                "gold", (long)gold
            }, 
            {
                "evnt", evnt
            }, 
            {
                "levelName", levelName
            }, 
            {
                "levelIndex", (long)levelIndex
            }, 
            {
                "time", (double)time
            }, 
            {
                "date", date
            }, 
            {
                "sceneTime", (double)sceneTime
            }, 
            {
                "partner", partner
            }
        };
    }


    public override string url
    {
        get
        {
            return GlobalSetup.StatisticsPath;
        }
    }
}
