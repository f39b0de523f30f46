/*
 * A login request for the account service. The constructors take the stored login and password
 * from PlayerPrefs ("login" and "password") and the game id from GlobalSetup.GameId. Serialize and
 * Deserialize round-trip uid, email, password and game through a Boomlagoon JsonObject, and url
 * builds the endpoint path from authMethod.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AuthRequest : AbstractRequest
{
	public string uid;
	public string email;
	public string password;
	public string game;
	/// <summary>
	/// Only the two-argument constructor sets this field, and it is not part of the JSON, so both
	/// the one-argument constructor and DeserializeJson leave it null.
	/// </summary>
	readonly string authMethod;

	public AuthRequest()
	{
	}

	public AuthRequest(string anUid)
	{
		email = PlayerPrefs.GetString("login");
		password = PlayerPrefs.GetString("password");
		uid = anUid;
		game = GlobalSetup.GameId;
	}

	public AuthRequest(string anUid, string authMethod)
	{
		email = PlayerPrefs.GetString("login");
		password = PlayerPrefs.GetString("password");
		uid = anUid;
		this.authMethod = authMethod;
		game = GlobalSetup.GameId;
	}
	
	public static AuthRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static AuthRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new AuthRequest
		{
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
		return new JsonObject
		{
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
			// With authMethod "login" this gives "account/login"; with a null authMethod it gives
			// "account/", because concatenating null adds nothing.
			return "account/" + authMethod;
		}
	}

	public override string ToString()
	{
		return string.Format("Uid: {0}, Email: {1}, AuthType: {2}", uid, email, authMethod);
	}

}
