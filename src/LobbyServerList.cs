/*
 * Turns the lobby's server list into and out of a JSON object. Its only key, "s", holds an array
 * of HostInfo objects, each converted by HostInfo's own methods.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LobbyServerList : RequestDecoder<LobbyServerList>
{
	public List<HostInfo> s;

	public static LobbyServerList Deserialize(string s)
	{
		// Text that is invalid or is not an object parses to null, which gives a null result.
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LobbyServerList DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		LobbyServerList result = new LobbyServerList();
		JSONArray serversArray = source.GetArray("s");
		// A missing array leaves s null, and SerializeJson then leaves the key out, so an absent
		// list and an empty list stay distinct.
		if (serversArray != null)
		{
			result.s = new List<HostInfo>();
			foreach (JSONValue element in serversArray)
			{
				HostInfo host = HostInfo.DeserializeJson(element.Obj);
				result.s.Add(host);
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
		if (s != null)
		{
			JSONArray serversArray = new JSONArray();
			foreach (HostInfo host in s)
			{
				serversArray.Add(host.SerializeJson());
			}
			result.Add("s", serversArray);
		}
		return result;
	}
}
