/*
 * Sends a list of SyncFriend records to "integration/syncFriends" as a JSON array under "friends".
 * Each element is produced and read by SyncFriend's own SerializeJson and DeserializeJson. A null
 * list omits the key entirely, and a missing key leaves friends null on reading. So null
 * round-trips as null, while an empty list round-trips as an empty array.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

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
        var result = new SyncFriendsRequest();
        var friendsArray = source.GetArray("friends");
        if (friendsArray != null)
        {
            result.friends = new List<SyncFriend>();
            foreach (var element in friendsArray)
            {
                // Each element is taken as an object via element.Obj and appended in array order.
                var friend = SyncFriend.DeserializeJson(element.Obj);
                result.friends.Add(friend);
            }
        }
        return result;
    }


    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        if (friends != null)
        {
            var friendsArray = new JSONArray();
            foreach (var friend in friends)
            {
                friendsArray.Add(friend.SerializeJson());
            }
            result.Add("friends", friendsArray);
        }
        return result;
    }


    public override string url
    {
        get
        {
            return "integration/syncFriends";
        }
    }
}
