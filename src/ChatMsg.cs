/*
 * A chat message that round-trips through JSON. The MsgType is stored as its enum name passed
 * through EncodeNonAsciiCharacters and is decoded again before Enum.Parse. GetText turns a message
 * into its display text.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

using System.Text;
public class ChatMsg : RequestDecoder<ChatMsg>
{
	public string roomName;
	public int id;
	public string name;
	public long time;
	public string text;
	public MsgType type;
	public ChatMsg()
	{
	}

	public static ChatMsg Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ChatMsg DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new ChatMsg
		{
			roomName = source.GetString("roomName"),
			id = (int)source.GetLong("id"),
			name = source.GetString("name"),
			time = source.GetLong("time"),
			text = source.GetString("text"),
			type = (MsgType) Enum.Parse(typeof(MsgType), source.GetString("type").DecodeEncodedNonAsciiCharacters())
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
			{"roomName", roomName},
			{"id", id},
			{"name", name},
			{"time", time},
			{"text", text},
			{"type", type.ToString().EncodeNonAsciiCharacters()}
		};
	}

	public string GetText()
	{
		// Only Join changes the text: it is passed as the format argument of the "PlayerJoined"
		// localization key. Every other type, including ones not listed, returns text unchanged.
		switch (type)
		{
		case MsgType.Msg:
			return text;
		case MsgType.Join:
			return LanguageUtils.LocalizeFormat("PlayerJoined", text);
		case MsgType.MGame:
		case MsgType.GArt:
		case MsgType.LWin:
		case MsgType.CDone:
		case MsgType.UUnlock:
		case MsgType.SUnlock:
		case MsgType.BUnlock:
			return text;
		default:
			return text;
		}
	}

	public override string ToString()
	{
		return string.Format("RoomName: {0}, ID: {1}, Name: {2}, Time: {3}, Text: {4}, Type: {5}", new object[]
		{
			this.roomName,
			this.id,
			this.name,
			this.time,
			this.text,
			this.type
		});
	}
}
