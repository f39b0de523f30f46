/*
 * Holds a player's rating, league id, division, nick and photo, read from or written to a flat
 * JSON object, with a multi-line ToString.
 */
using Boomlagoon.JSON;

public class PlayerInfoResponse : RequestDecoder<PlayerInfoResponse> {

    public long rating;
    public long leagueId;
    public int division;
    public string nick;
    public string photo;

    public PlayerInfoResponse() {}

    public static PlayerInfoResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static PlayerInfoResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        PlayerInfoResponse result = new PlayerInfoResponse();
        // rating and leagueId stay long, while division is narrowed to int, so a division past the
        // int range would wrap in an unchecked context.
        result.rating = source.GetLong("rating");
        result.leagueId = source.GetLong("leagueId");
        result.division = (int) source.GetLong("division");
        result.nick = source.GetString("nick") ;
        result.photo = source.GetString("photo") ;
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("rating", rating); 
        result.Add("leagueId", leagueId); 
        result.Add("division", division); 
        result.Add("nick", nick); 
        result.Add("photo", photo); 
        return result;
    }


    /// <summary>
    /// Prints nick first, then rating, photo, league id and division, one per line.
    /// </summary>
    public override string ToString ()
    {
        return string.Format("Player info response:\nNick: {0}\nRating: {1}\nPhoto: {2}\nLeague: {3}\nDivision: {4} " +
            "", nick, rating, photo, leagueId, division);
    }
}
