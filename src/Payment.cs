/*
 * A payment record whose six fields are stored under JSON keys of the same names, with time and id
 * kept as long. ToString formats the record for logs.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class Payment : RequestDecoder<Payment>
{
	public string externalLink;
	public string status;
	public string type;
	public string source;
	public long time;
	public long id;

	public Payment()
	{
	}

	public static Payment Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Payment DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		return new Payment
		{
			externalLink = source.GetString("externalLink"),
			status = source.GetString("status"),
			type = source.GetString("type"),
			source = source.GetString("source"),
			time = source.GetLong("time"),
			id = source.GetLong("id")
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
				{"externalLink", externalLink},
				{"status", status},
				{"type", type},
				{"source", source},
				{"time", time},
				{"id", id}
			};
	}

	public override string ToString()
	{
		return string.Format("ExternalLink: {0}, Status: {1}, Type: {2}, Source: {3}, Time: {4}, ID: {5}",
			externalLink, status, type, source, time, id);
	}
}
