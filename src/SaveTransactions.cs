/*
 * A journal of pending save transactions stored as JSON in PlayerPrefs under "SaveTransactions".
 * Create loads it, StartTransaction numbers and records an entry, and FinishTransaction removes
 * one; both persist straight away through Save. HasHash reports whether a local save hash is still
 * pending. Entries are keyed by integer transaction numbers, which are written out as JSON member
 * names.
 */
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class SaveTransactions : RequestDecoder<SaveTransactions>
{
	/// <summary>
	/// The highest number handed out so far. It is persisted and only ever incremented here, so
	/// numbers are not reused after entries are finished; for example, if it is 3, the next
	/// StartTransaction returns 4.
	/// </summary>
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

		SaveTransactions result = new SaveTransactions();

		result.lastTransactionNumber = (int)source.GetLong("lastTransactionNumber");
		
		JsonObject transactionsObject = source.GetObject("transactions");
		if (transactionsObject != null)
		{
			result.transactions = new DictionaryFixed<int, SaveTransaction>();
			
			foreach (KeyValuePair<string, JSONValue> e in transactionsObject)
			{
				// JSON member names are strings, so leading '+' signs are stripped before
				// int.Parse, turning "+5" into 5. A non-numeric key throws FormatException, which
				// Create catches.
				int key = int.Parse(e.Key.TrimStart('+'));
				SaveTransaction value = SaveTransaction.DeserializeJson(e.Value.Obj);
				
				result.transactions.Add(key, value);
			}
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
		
		result.Add("lastTransactionNumber", lastTransactionNumber);
		
		if (transactions != null)
		{
			JsonObject transactionsObject = new JsonObject();
			
			foreach (KeyValuePair<int, SaveTransaction> k in transactions)
			{
				transactionsObject.Add(k.Key.ToString(), k.Value.SerializeJson());
			}
			result.Add("transactions", transactionsObject);
		}
		
		return result;
	}

	public int StartTransaction(SaveTransaction transaction)
	{
		// Incrementing before adding means that, from the default 0, the first transaction gets
		// number 1.
		lastTransactionNumber++;
		transactions.Add(lastTransactionNumber, transaction);
		// Saving on every change means that, if the app stops before FinishTransaction, the entry
		// is still in PlayerPrefs the next time Create loads the journal.
		Save();
		return lastTransactionNumber;
	}
	
	public void FinishTransaction(int transactionNumber)
	{
		transactions.Remove(transactionNumber);
		Save();
	}

	public static SaveTransactions Create()
	{
		// Any failure while reading or parsing is logged and replaced by an empty journal. The
		// stored JSON remains in PlayerPrefs until the next Save overwrites it.
		try
		{
			string json = PlayerPrefs.GetString("SaveTransactions");
			if (!string.IsNullOrEmpty(json))
			{
				return SaveTransactions.Deserialize(json);
			}

			return new SaveTransactions();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			return new SaveTransactions();
		}
	}

	public void Save()
	{
		try
		{
			// Errors are logged and swallowed, so callers are not told when persisting fails.
			string json = Serialize();
			PlayerPrefs.SetString("SaveTransactions", json);
			PlayerPrefs.Save();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
	}

	public bool HasHash(string saveHash)
	{
		// A linear scan that compares LocalSaveHash with string ==, which is an ordinal,
		// case-sensitive comparison.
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
