using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Holds gifts, bonuses, sl and an optional duel command. Each list and the command is optional in
/// the JSON and stays null when its key is absent.
/// </summary>
public class P : RequestDecoder<P>
{
	public List<GiftResponse> gifts;
	public int sl;
	public List<BonusResponse> bonuses;
	public DuelCommand command;

	public P()
	{
	}

	public static P Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static P DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		P _P_ = new P();
		JSONArray _JSONArray_gifts = source.GetArray("gifts");
		// An absent array leaves gifts null rather than empty. SerializeJson then omits the key,
		// so absent and empty stay distinct across a round trip.
		if (_JSONArray_gifts != null)
		{
			_P_.gifts = new List<GiftResponse>();
			foreach (JSONValue _JSONValue in _JSONArray_gifts)
			{
				GiftResponse _GiftResponse_ = GiftResponse.DeserializeJson(_JSONValue.Obj);
				_P_.gifts.Add(_GiftResponse_);
			}
		}
		// sl is always read and always written, unlike the other parts.
		_P_.sl = (int)source.GetLong("sl");
		JSONArray _JSONArray_bonuses = source.GetArray("bonuses");
		if (_JSONArray_bonuses != null)
		{
			_P_.bonuses = new List<BonusResponse>();
			foreach (JSONValue _JSONValue2 in _JSONArray_bonuses)
			{
				BonusResponse _BonusResponse_ = BonusResponse.DeserializeJson(_JSONValue2.Obj);
				_P_.bonuses.Add(_BonusResponse_);
			}
		}
		JsonObject _JsonObject_command = source.GetObject("command");
		if (_JsonObject_command != null)
		{
			_P_.command = DuelCommand.DeserializeJson(_JsonObject_command);
		}
		return _P_;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject _JsonObject_ = new JsonObject();
		if (gifts != null)
		{
			JSONArray _JSONArray_gifts = new JSONArray();
			foreach (GiftResponse _GiftResponse_ in gifts)
			{
				_JSONArray_gifts.Add(_GiftResponse_.SerializeJson());
			}
			_JsonObject_.Add("gifts", _JSONArray_gifts);
		}
		_JsonObject_.Add("sl", sl);
		if (bonuses != null)
		{
			JSONArray _JSONArray_bonuses = new JSONArray();
			foreach (BonusResponse _BonusResponse_ in bonuses)
			{
				_JSONArray_bonuses.Add(_BonusResponse_.SerializeJson());
			}
			_JsonObject_.Add("bonuses", _JSONArray_bonuses);
		}
		if (command != null)
		{
			_JsonObject_.Add("command", command.SerializeJson());
		}
		return _JsonObject_;
	}
}
