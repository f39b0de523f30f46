/*
 * Pairs a url with the integer w and round-trips both through JSON. w is read as a long and
 * narrowed to int; unlike the response types, this class derives from nothing.
 */
using Boomlagoon.JSON;

public class HostInfo
{
	public string url;
	public int w;

	public static HostInfo Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static HostInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new HostInfo
		{
			url = source.GetString("url"),
			w = (int)source.GetLong("w")
		};
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject
			{
				{"url", url},
				{"w", w}
			};
	}
}
