using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend list sent to integration/syncFriends.
/// </summary>
public class SyncFriendsRequest : AbstractRequest
{

    public List<SyncFriend> friends;

    public SyncFriendsRequest()
    {
    }


    public SyncFriendsRequest(List<SyncFriend> friends)
    {
        this.friends = friends;
    }


    public static SyncFriendsRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static SyncFriendsRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var o = new SyncFriendsRequest();
        var friends = source.GetArray("friends");
        // A missing "friends" array leaves friends null rather than empty. SerializeJson then
        // omits the key, so a null list writes {} while an empty one writes {"friends":[]}.
        if (friends != null)
        {
            o.friends = new List<SyncFriend>();
            foreach (var item in friends)
            {
                // Elements are read in order, and each is expected to be a JSON object.
                var i = SyncFriend.DeserializeJson(item.Obj);
                o.friends.Add(i);
            }
        }
        return o;
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        var o = new JsonObject();
        if (friends != null)
        {
            var arr = new JSONArray();
            foreach (var item in friends)
            {
                arr.Add(item.SerializeJson());
            }
            o.Add("friends", arr);
        }
        return o;
    }


    public override string url
    {
        get
        {
            return "integration/syncFriends";
        }
    }
}
