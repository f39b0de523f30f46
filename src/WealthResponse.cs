/*
 * A balance reply holding a type string, the balance (read as a long and narrowed to int) and
 * secondsTillNext as a long, each stored under a JSON key of the same name.
 */
using Boomlagoon.JSON;

public class WealthResponse : RequestDecoder<WealthResponse>
{
	public string type;
	public int balance;
	public long secondsTillNext;

	public WealthResponse()
	{
	}
	
	public static WealthResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static WealthResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new WealthResponse
		{
			type = source.GetString("type"),
			balance = (int)source.GetLong("balance"),
			secondsTillNext = source.GetLong("secondsTillNext")
		};
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{"type", type},
			{"balance", balance},
			{"secondsTillNext", secondsTillNext}
		};
	}
}
