/*
 * An AuthRequest that carries an extra data string. Unlike its base, it takes the game id from the
 * caller instead of GlobalSetup.GameId.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class FbAuthRequest : AuthRequest
{
	public string data;
	
	public FbAuthRequest()
	{
	}

	public FbAuthRequest(string anUid, string authMethod, string data, string game)
		: base(anUid, authMethod)
	{
		this.data = data;
		// This replaces the game value that the base constructor filled in from
		// GlobalSetup.GameId.
		this.game = game;
	}
	
	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public new JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{"data", data},
			{"uid", uid},
			{"email", email},
			{"password", password},
			{"game", game}
		};
	}

}
