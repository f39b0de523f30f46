using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Friend list, with each entry decoded through FriendInfo.DeserializeJson.
/// </summary>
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

		GetFriendsResponse _GetFriendsResponse_ = new GetFriendsResponse();
		JSONArray _JSONArray_friends = source.GetArray("friends");
		// An absent friends key leaves the list null, not empty. SerializeJson then omits the key,
		// so an empty list and a missing one stay distinct.
		if (_JSONArray_friends != null)
		{
			_GetFriendsResponse_.friends = new List<FriendInfo>();
			foreach (JSONValue _JSONValue in _JSONArray_friends)
			{
				FriendInfo _FriendInfo_ = FriendInfo.DeserializeJson(_JSONValue.Obj);
				_GetFriendsResponse_.friends.Add(_FriendInfo_);
			}
		}
		return _GetFriendsResponse_;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject _JsonObject_ = new JsonObject();
		if (friends != null)
		{
			JSONArray _JSONArray_friends = new JSONArray();
			foreach (FriendInfo _FriendInfo_ in friends)
			{
				_JSONArray_friends.Add(_FriendInfo_.SerializeJson());
			}
			_JsonObject_.Add("friends", _JSONArray_friends);
		}
		return _JsonObject_;
	}
}
