using System.Collections.Generic;

public class IsFriendsRegisteredResponse : RequestDecoder<IsFriendsRegisteredResponse>
{
    public List<string> uids;

    public override string Serialize()
    {
        return "{}";
    }
}

public class IsFriendsRegisteredRequest : AbstractRequest
{
    public List<string> uids;

    public IsFriendsRegisteredRequest(List<string> uids)
    {
        this.uids = uids;
    }

    public override string url
    {
        get
        {
            return "integration/isFriendsRegistered";
        }
    }
}
