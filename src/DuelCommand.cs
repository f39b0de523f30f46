/*
 * A PingCommand that carries duel state as JSON: the DuelStatus as an encoded enum name, a host
 * flag, a game id and a friend uid. DoCommand does nothing for this type.
 */
using System;
using Boomlagoon.JSON;

public class DuelCommand : PingCommand
{
	public DuelStatus duelStatus;
	public bool isHost;
	/// <summary>
	/// Starts as an empty string rather than null for instances made with the parameterless
	/// constructor. DeserializeJson overwrites it with whatever GetString returns.
	/// </summary>
	public string gameId = string.Empty;
	public string friendUid;

	public DuelCommand()
	{
	}

	public static DuelCommand Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static DuelCommand DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new DuelCommand
		{
			duelStatus = (DuelStatus) Enum.Parse(typeof(DuelStatus), source.GetString("duelStatus").DecodeEncodedNonAsciiCharacters()),
			isHost = source.GetBoolean("isHost"),
			gameId = source.GetString("gameId"),
			friendUid = source.GetString("friendUid")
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
			{"duelStatus", duelStatus.ToString().EncodeNonAsciiCharacters()},
			{"isHost", isHost},
			{"gameId", gameId},
			{"friendUid", friendUid}
		};
	}
	
	public override void DoCommand()
	{
	}
}
