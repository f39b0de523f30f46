/*
 * Describes a duel invitation with a numeric id, a player's uid, nick and photo, a protocol number
 * and a game id. It is read from and written to a flat JSON object whose keys match the field
 * names.
 */
using Boomlagoon.JSON;

public class DuelInvite : RequestDecoder<DuelInvite>
{

    public long id;
    public string uid;
    public string nick;
    public string photo;
    public int protocol;
    public string gameId;

    public DuelInvite() { }

    public static DuelInvite Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static DuelInvite DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        DuelInvite result = new DuelInvite();
        // id keeps the full long from JSON, while protocol is narrowed to int a few lines below.
        result.id = source.GetLong("id");
        result.uid = source.GetString("uid");
        result.nick = source.GetString("nick");
        result.photo = source.GetString("photo");
        result.protocol = (int)source.GetLong("protocol");
        result.gameId = source.GetString("gameId");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("id", id);
        result.Add("uid", uid);
        result.Add("nick", nick);
        result.Add("photo", photo);
        result.Add("protocol", protocol);
        result.Add("gameId", gameId);
        return result;
    }

    /// <summary>
    /// Leaves out uid, so two invites with the same nick but different uids print alike.
    /// </summary>
    public override string ToString()
    {
        return string.Format("ID: {0}, nick: {1}, photo: {2}, protocol: {3}, gameId: {4}", id, nick, photo, protocol, gameId);
    }
}
