/*
 * An AuthRequest variant that adds a partner field to the JSON and always targets
 * "account/deviceauth", whatever authMethod holds.
 */
using Boomlagoon.JSON;

public class DeviceAuthRequest : AuthRequest
{
	public string partner;
	
	public DeviceAuthRequest()
	{
	}

	public DeviceAuthRequest(string anUid, string partner)
	   : base(anUid)
	{
		this.partner = partner;
	}
	
	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	/// <summary>
	/// Because Serialize is overridden here to call this hiding method, partner appears in the
	/// output even when the object is used through an AuthRequest reference.
	/// </summary>
	public new JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{"partner", partner},
			{"uid", uid},
			{"email", email},
			{"password", password},
			{"game", game}
		};
	}

	public override string url
	{
		get
		{
			return "account/deviceauth";
		}
	}
}
