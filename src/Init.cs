/*
 * Request bound to the "init" endpoint that carries six public string fields, all set once by the
 * constructor. Serialize is not overridden, so it returns the base "{}".
 */
using UnityEngine;

public class Init : AbstractRequest
{
    public string uid;
    public string nick;
    public string authType;
    public string gameName;
    public string version;
    public string ip;

    public Init(string uid, string nick, string authType, string gameName, string version, string ip)
    {
        this.uid = uid;
        this.nick = nick;
        this.authType = authType;
        this.gameName = gameName;
        this.version = version;
        this.ip = ip;
    }

    public override string url
    {
        get { return "init"; }
    }
}
