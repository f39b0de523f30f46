/*
 * An error reply made of a numeric code and a message, stored under the JSON keys "code" and
 * "error". ToString formats it for logs, for example "Code: 404, Error: Not found".
 */
using Boomlagoon.JSON;

public class ErrorResponse : RequestDecoder<ErrorResponse>
{
	public int code;
	public string error;

	public ErrorResponse()
	{
	}

	public ErrorResponse(int code, string error)
	{
		this.code = code;
		this.error = error;
	}

	public static ErrorResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ErrorResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new ErrorResponse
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
