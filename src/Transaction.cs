/*
 * A change to a WealthType balance: the signed delta, the balance that results and a transaction
 * type name. The WealthType is stored as an encoded enum name and parsed back, while txType stays
 * a plain string.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class Transaction : AbstractRequest
{
	public WealthType type;
	public int delta;
	public int balance;
	public string txType;
	
	public Transaction()
	{
	}
	
	public Transaction(WealthType type, int delta, int balance, TransactionType txType)
	{
		this.type = type;
		this.delta = delta;
		this.balance = balance;
		// Stored as the enum's name, so DeserializeJson accepts any string for txType and never
		// parses it back into a TransactionType.
		this.txType = txType.ToString();
	}
	
	public static Transaction Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static Transaction DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		return new Transaction
		{
			type = (WealthType) Enum.Parse(typeof(WealthType), source.GetString("type").DecodeEncodedNonAsciiCharacters()),
			delta = (int)source.GetLong("delta"),
			balance = (int)source.GetLong("balance"),
			txType = source.GetString("txType")
		};
	}
	
	// Only sent inside ReportTransactionsRequest, so it has no path of its own.
	public override string url { get { return string.Empty; } }

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{"type", type.ToString().EncodeNonAsciiCharacters()},
			{"delta", delta},
			{"balance", balance},
			{"txType", txType}
		};
	}
}
