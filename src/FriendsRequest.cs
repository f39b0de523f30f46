/// <summary>
/// Friends-list request to integration/getFriends whose body is an empty JSON object, plus a plain
/// uid, name and photo holder.
/// </summary>
class GetFriendsRequest : AbstractRequest
{
    public override string url
    {
        get
        {
            return "integration/getFriends";
        }
    }

    public override string Serialize()
    {
        return "{}";
    }
}

public class SyncFriendsResponse
{
    public string uid;
    public string name;
    public string photo;
}
