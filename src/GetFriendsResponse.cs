/*
 * A friend-list reply: the JSON "friends" array is mapped element by element through
 * FriendInfo.DeserializeJson and FriendInfo.SerializeJson.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetFriendsResponse : RequestDecoder<GetFriendsResponse>
{
    public List<FriendInfo> friends;

    public GetFriendsResponse()
    {
    }
	
	public static GetFriendsResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GetFriendsResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		GetFriendsResponse result = new GetFriendsResponse();
		JSONArray friendsArray = source.GetArray("friends");
		// When the key is absent, friends stays null rather than becoming an empty list.
		// SerializeJson likewise omits the key when friends is null, so absence survives a round
		// trip, while an empty array comes back as an empty list.
		if (friendsArray != null)
		{
			result.friends = new List<FriendInfo>();
			foreach (JSONValue element in friendsArray)
			{
				// element.Obj is handed to FriendInfo.DeserializeJson as it is, and whatever that
				// returns, null included, is added to the list.
				FriendInfo friend = FriendInfo.DeserializeJson(element.Obj);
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
		JsonObject result = new JsonObject();
		if (friends != null)
		{
			JSONArray friendsArray = new JSONArray();
			foreach (FriendInfo friend in friends)
			{
				friendsArray.Add(friend.SerializeJson());
			}
			result.Add("friends", friendsArray);
		}
		return result;
	}
}
