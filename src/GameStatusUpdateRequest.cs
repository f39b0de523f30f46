/*
 * Reports a game's state to a URL built from the game id and a status segment. The JSON body
 * carries gameId, isWinner and status, while urlStatus appears only in the URL.
 */
using Boomlagoon.JSON;

public class GameStatusUpdateRequest : AbstractRequest
{
    public string gameId;
    public bool isWinner;
    public string status = "COMPLETE";

    /// <summary>
    /// Set only by the four-argument constructor and never serialized. An instance rebuilt by
    /// DeserializeJson therefore has it null, and its url ends with the slash after the game id.
    /// </summary>
    private string urlStatus;

    public GameStatusUpdateRequest() { }

    public GameStatusUpdateRequest(string gameId, bool isWinner, string status, string urlStatus)
    {
        this.gameId = gameId;
        this.isWinner = isWinner;
        this.status = status;
        this.urlStatus = urlStatus;
    }

    public static GameStatusUpdateRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GameStatusUpdateRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GameStatusUpdateRequest result = new GameStatusUpdateRequest();
        result.gameId = source.GetString("gameId");
        result.isWinner = source.GetBoolean("isWinner");
        result.status = source.GetString("status");
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("gameId", gameId);
        result.Add("isWinner", isWinner);
        result.Add("status", status);
        return result;
    }

    public override string url
    {
        get
        {
            // For example, gameId g1 and urlStatus finish give game/game/g1/finish.
            return "game/game/" + gameId + "/" + urlStatus;
        }
    }
}
