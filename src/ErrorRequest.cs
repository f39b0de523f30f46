using Boomlagoon.JSON;

/// <summary>
/// Error carrying a numeric code and a message.
/// </summary>
public class ErrorRequest : RequestDecoder<GameUpdate>
{
	public int code;
	public string error;

	public ErrorRequest()
	{
	}

	public ErrorRequest(int code, string error)
	{
		this.code = code;
		this.error = error;
	}

	public static ErrorRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ErrorRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		// code is read as long and narrowed to int, and error is copied as given.
		return new ErrorRequest
		{
			code = (int)source.GetLong("code"),
			error = source.GetString("error")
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
			{"code", code},
			{"error", error}
		};
	}
			
	public override string ToString()
	{
		return string.Format("Code: {0}, Error: {1}", code, error);
	}
}
