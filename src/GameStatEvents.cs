/*
 * Defines the event records that StatisticCollector queues. Each subclass names its event through
 * the GameStat base constructor, either as a string or as GameStateReportType.Init with evnt
 * assigned afterwards. Each carries its data as public fields. Values read from SystemInfo and
 * GlobalSetup are captured when the object is built, not when the batch is sent.
 */
using System;
using UnityEngine;

public class GameStart : GameStat
{
    public string deviceId;

    public GameStart()
        : base("game_loading")
    {
        // Read at construction, so a device id set later is not reflected.
        deviceId = GlobalSetup.DeviceID;
    }
}

public class NetworkEvent : GameStat
{
    public string type;
    public string details;

    public NetworkEvent(string type, string details)
        : base("network")
    {
        this.type = type;
        this.details = details;
    }
}

public class SignatureWrong : GameStat
{
    public string outsig;
    public string requestUrl;
    public string text;
    /// <summary>
    /// Holds whatever text the caller passes; this class converts nothing.
    /// </summary>
    public string byteArrayToHexString;
    public string responseHeader;

    public SignatureWrong(string outsig, string requestUrl, string text, string byteArrayToHexString, string responseHeader)
        : base("signature_wrong")
    {
        this.outsig = outsig;
        this.requestUrl = requestUrl;
        this.text = text;
        this.byteArrayToHexString = byteArrayToHexString;
        this.responseHeader = responseHeader;
    }
}

public class GameStolen : GameStat
{
    public string domain;

    public GameStolen(string domain)
        : base("game_stolen")
    {
        this.domain = domain;
    }
}

public class SaveInfo : GameStat
{
    public string localHash;
    public string lastKnownServerHash;
    public string serverHash;
    public string description;
    public string type;

    public SaveInfo(string localHash, string lastKnownServerHash, string serverHash, string description, string type)
        : base("save_info")
    {
        this.localHash = localHash;
        this.lastKnownServerHash = lastKnownServerHash;
        this.serverHash = serverHash;
        this.description = description;
        this.type = type;
    }

    /// <summary>
    /// Appends all five fields to the base text, for logging.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}, LocalHash: {1}, LastKnownServerHash: {2}, ServerHash: {3}, Description: {4}, Type: {5}", base.ToString(), localHash, lastKnownServerHash, serverHash, description, type); 
    }
}

public class TransactionReport : GameStat
{
    public string wealthType;
    public int delta;
    public int balance;
    public string txDesc;

    /// <summary>
    /// The enum is stored by its name through ToString, so the record holds text rather than a
    /// number.
    /// </summary>
    public TransactionReport(WealthType wType, int delta, int balance, string txDesc) : base("transaction")
    {
        wealthType = wType.ToString();
        this.delta = delta;
        this.balance = balance;
        this.txDesc = txDesc;
    }
}

public class HackingAttempt : GameStat
{
    public string hackedElement;

    public HackingAttempt(string hackedElement): base("hacking_attempt")
    {
        this.hackedElement = hackedElement;
    }
}

public class GameInit : GameStat
{
    public string token;

    public string localSaveHash;
    public string remoteSaveHash;
    public int diamonds;

    public string id;
    public string processor;
    public string device;
    public string gpu;
    public string language;
    public string platform;
    public string version;

    public string deviceId;

    public bool wwwFallback;

    public GameInit(string token, string localSaveHash, string remoteSaveHash, int diamonds, string language, string platform) : base(GameStateReportType.Init)
    {
        // Assigned after the base constructor has run, so "game_start" replaces whatever evnt the
        // base stored.
        evnt = "game_start";
        // id and deviceId both hold GlobalSetup.DeviceID.
        id = GlobalSetup.DeviceID;
        processor = SystemInfo.processorType;
        device = SystemInfo.deviceName;
        gpu = SystemInfo.graphicsDeviceName;
        this.language = language;
        this.platform = platform;
        deviceId = GlobalSetup.DeviceID;
        this.token = token;
        this.localSaveHash = localSaveHash;
        this.remoteSaveHash = remoteSaveHash;
        this.diamonds = diamonds;
        version = GlobalSetup.GameVersion;
    }
}

public class GameQuit : GameStat
{
    public string token;

    public string localSaveHash;
    public string remoteSaveHash;
    public int diamonds;

    /// <summary>
    /// Unlike in GameInit, these fields and the hash and diamond fields are never assigned here, so
    /// they keep their default values.
    /// </summary>
    public string id;
    public string processor;
    public string device;
    public string gpu;

    /// <summary>
    /// Uses the same Init report type as GameInit; only evnt tells them apart.
    /// </summary>
    public GameQuit(string token) : base(GameStateReportType.Init)
    {
        evnt = "game_quit";
        this.token = token;
    }
}

public class HeroLevelReceived : GameStat
{
    public int newHeroLevel;

    public HeroLevelReceived(int heroLevel) : base("hero_levelup")
    {
        newHeroLevel = heroLevel;
    }
}

public class ErrorEvent : GameStat
{
    public string errorType;
    public string logString;
    public string stackTrace;

    public ErrorEvent(string errorType, string logString, string stackTrace) : base("error")
    {
        // When the record comes from StatisticCollector.Error, errorType holds the LogType name as
        // text.
        this.errorType = errorType;
        this.logString = logString;
        this.stackTrace = stackTrace;
    }
}

public class GenericEvent : GameStat
{
    public GenericEvent(string s) : base(GameStateReportType.Init)
    {
        // The message itself becomes the event name, with no other fields.
        evnt = s;
    }
}
