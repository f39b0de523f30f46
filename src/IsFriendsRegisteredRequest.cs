/*
 * Asks integration/isFriendsRegistered about a list of uids and parses the reply, a JSON object
 * with a "uids" array, into a list of strings.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class IsFriendsRegisteredResponse : RequestDecoder<IsFriendsRegisteredResponse>
{
    public List<string> uids;

    public static IsFriendsRegisteredResponse Deserialize(string s)
    {
        JsonObject source = JsonObject.Parse(s);
        // Unparseable input yields null rather than an empty response.
        if (source == null)
        {
            return null;
        }
        // The list is created before the array is read, so a reply without "uids" gives an empty
        // list, never null.
        IsFriendsRegisteredResponse result = new IsFriendsRegisteredResponse { uids = new List<string>() };
        JSONArray uids = source.GetArray("uids");
        if (uids != null)
        {
            foreach (JSONValue uid in uids)
                result.uids.Add(uid.Str);
        }
        return result;
    }

    /// <summary>
    /// Always returns "{}"; the uids are not written out.
    /// </summary>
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
