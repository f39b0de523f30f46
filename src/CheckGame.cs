/// <summary>
/// Requests game data for a player; the url is built from playerToken when read, so a null token
/// yields "game/player/".
/// </summary>
class CheckGame : AbstractRequest
{
    public string playerToken;

    public override string url
    {
        get { return "game/player/" + playerToken; }
    }
}
