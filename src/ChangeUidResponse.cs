/*
 * A server reply that holds only a success flag, read from and written to the JSON key "success".
 * Deserialize returns null when parsing yields no object.
 */
using Boomlagoon.JSON;

public class ChangeUidResponse : RequestDecoder<ChangeUidResponse>
{
	public bool success;

	public ChangeUidResponse()
	{
	}

	public static ChangeUidResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ChangeUidResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		return new ChangeUidResponse
		{
			success = source.GetBoolean("success")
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
			{
				"success",
				success
			}
		};
	}
}
