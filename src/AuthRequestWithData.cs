/*
 * Extends AuthRequest with a data string that travels in the JSON body next to the inherited
 * fields. Its own url is built from a separate authMethod field that the three-argument
 * constructor sets.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AuthRequestWithData : AuthRequest
{
	/// <summary>
	/// This field is distinct from AuthRequest's private authMethod, and url below reads this one
	/// rather than the base field.
	/// </summary>
	readonly string authMethod;
	
	public string data;

	public AuthRequestWithData()
	{
	}

	public AuthRequestWithData(string anUid, string authMethod, string data)
		: base(anUid)
	{
		email = PlayerPrefs.GetString("login");
		password = PlayerPrefs.GetString("password");
		uid = anUid;
		this.authMethod = authMethod;
		this.data = data;
	}
	
	public static AuthRequestWithData Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static AuthRequestWithData DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new AuthRequestWithData
		{
			data = source.GetString("data"),
			uid = source.GetString("uid"),
			email = source.GetString("email"),
			password = source.GetString("password"),
			game = source.GetString("game")
		};
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		// The key list matches the five keys that DeserializeJson reads, so data, uid, email,
		// password and game all survive a round trip.
		return new JsonObject
		{
			{"data", data},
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
			return "account/" + authMethod;
		}
	}

	public override string ToString()
	{
		return string.Format("{0}, Data: {1}", base.ToString(), this.data);
	}
}
