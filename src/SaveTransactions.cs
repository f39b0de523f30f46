using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Journal of pending save operations. It is stored in PlayerPrefs under SaveTransactions after
/// every start or finish.
/// </summary>
public class SaveTransactions : RequestDecoder<SaveTransactions>
{
	public int lastTransactionNumber;
	public DictionaryFixed<int, SaveTransaction> transactions = new DictionaryFixed<int, SaveTransaction>();

	public SaveTransactions()
	{
	}
	
	public static SaveTransactions Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveTransactions DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		SaveTransactions tt = new SaveTransactions();

		tt.lastTransactionNumber = (int)source.GetLong("lastTransactionNumber");
		
		JsonObject transactionsObject = source.GetObject("transactions");
		if (transactionsObject != null)
		{
			// An absent key keeps the initializer's empty dictionary, so transactions is never
			// null after loading.
			tt.transactions = new DictionaryFixed<int, SaveTransaction>();
			
			foreach (KeyValuePair<string, JSONValue> e in transactionsObject)
			{
				// Keys come from int ToString, and a leading plus is tolerated. A non-numeric key
				// throws, and Create answers that with an empty journal.
				int key = int.Parse(e.Key.TrimStart('+'));
				SaveTransaction value = SaveTransaction.DeserializeJson(e.Value.Obj);
				
				tt.transactions.Add(key, value);
			}
		}

		return tt;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson()
	{
		JsonObject tt = new JsonObject();
		
		tt.Add("lastTransactionNumber", lastTransactionNumber);
		
		if (transactions != null)
		{
			JsonObject s = new JsonObject();
			
			foreach (KeyValuePair<int, SaveTransaction> k in transactions)
			{
				s.Add(k.Key.ToString(), k.Value.SerializeJson());
			}
			tt.Add("transactions", s);
		}
		
		return tt;
	}

	public int StartTransaction(SaveTransaction transaction)
	{
		// Incremented first, so a fresh journal starts at 1. Finishing never lowers the counter,
		// so numbers are not reused.
		lastTransactionNumber++;
		transactions.Add(lastTransactionNumber, transaction);
		Save();
		return lastTransactionNumber;
	}
	
	public void FinishTransaction(int transaction)
	{
		transactions.Remove(transaction);
		Save();
	}

	public static SaveTransactions Create()
	{
		try
		{
			string t = PlayerPrefs.GetString("SaveTransactions");
			if (!string.IsNullOrEmpty(t))
			{
				return SaveTransactions.Deserialize(t);
			}

			return new SaveTransactions();
		}
		catch (System.Exception t)
		{
			Debug.LogError(t);
			return new SaveTransactions();
		}
	}

	public void Save()
	{
		try
		{
			string t = Serialize();
			PlayerPrefs.SetString("SaveTransactions", t);
			PlayerPrefs.Save();
		}
		catch (System.Exception t)
		{
			Debug.LogError(t);
		}
	}

	public bool HasHash(string saveHash)
	{
		foreach (KeyValuePair<int, SaveTransaction> e in transactions)
		{
			if (e.Value.LocalSaveHash == saveHash)
			{
				return true;
			}
		}
		return false;
	}

	public void LogTransactions()
	{
		foreach (KeyValuePair<int, SaveTransaction> e in transactions)
		{
			Debug.Log("SAVE: transaction " + e.Key + ": " + e.Value);
		}
		
		Debug.Log("SAVE: transaction list done. Current index = " + lastTransactionNumber);
	}
}
