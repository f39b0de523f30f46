/*
 * Converts a ping reply to and from a JSON object holding gift and bonus arrays, the number sl and
 * an optional command. Each nested item is converted by its own type's methods. Absent arrays and
 * an absent command stay null after reading and are left out when writing, so a round trip keeps
 * them absent.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PingResponse : RequestDecoder<PingResponse>
{
	public List<GiftResponse> gifts;
	public int sl;
	public List<BonusResponse> bonuses;
	public DuelCommand command;

	public PingResponse()
	{
	}

	public static PingResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static PingResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		PingResponse result = new PingResponse();
		JSONArray giftsArray = source.GetArray("gifts");
		if (giftsArray != null)
		{
			result.gifts = new List<GiftResponse>();
			foreach (JSONValue element in giftsArray)
			{
				GiftResponse gift = GiftResponse.DeserializeJson(element.Obj);
				result.gifts.Add(gift);
			}
		}
		// GetLong gives 0 when sl is missing or is not a number, so such a reply reads as sl = 0.
		result.sl = (int)source.GetLong("sl");
		JSONArray bonusesArray = source.GetArray("bonuses");
		if (bonusesArray != null)
		{
			result.bonuses = new List<BonusResponse>();
			foreach (JSONValue element in bonusesArray)
			{
				BonusResponse bonus = BonusResponse.DeserializeJson(element.Obj);
				result.bonuses.Add(bonus);
			}
		}
		// GetObject gives null for a command stored as any other type, so that command is treated
		// as absent.
		JsonObject commandObject = source.GetObject("command");
		if (commandObject != null)
		{
			result.command = DuelCommand.DeserializeJson(commandObject);
		}
		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		if (gifts != null)
		{
			JSONArray giftsArray = new JSONArray();
			foreach (GiftResponse gift in gifts)
			{
				giftsArray.Add(gift.SerializeJson());
			}
			result.Add("gifts", giftsArray);
		}
		// Written every time, unlike the optional members, through an implicit int-to-JSONValue
		// conversion.
		result.Add("sl", sl);
		if (bonuses != null)
		{
			JSONArray bonusesArray = new JSONArray();
			foreach (BonusResponse bonus in bonuses)
			{
				bonusesArray.Add(bonus.SerializeJson());
			}
			result.Add("bonuses", bonusesArray);
		}
		if (command != null)
		{
			result.Add("command", command.SerializeJson());
		}
		return result;
	}
}
