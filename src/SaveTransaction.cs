/*
 * Records a pending save as a local hash, a description, a remote hash and a date. The date is
 * written with DateTime.ToString and read back with DateTime.Parse. When a date cannot be parsed,
 * it is logged and the value set at construction time is kept.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class SaveTransaction
{
	public string LocalSaveHash;
	public string LocalDescription;
	public string RemoteSaveHash;
	/// <summary>
	/// Set to the creation time. DeserializeJson keeps this value when "Date" is missing, empty or
	/// unparsable.
	/// </summary>
	public DateTime Date = DateTime.Now;

	public SaveTransaction()
	{
	}
	
	public static SaveTransaction Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveTransaction DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		var st = new SaveTransaction();
		st.LocalSaveHash = source.GetString("LocalSaveHash");
		st.LocalDescription = source.GetString("LocalDescription");
		st.RemoteSaveHash = source.GetString("RemoteSaveHash");
		if (!string.IsNullOrEmpty(source.GetString("Date")))
		{
			try
			{
				// DateTime.Parse uses the current culture, as does Date.ToString() in
				// SerializeJson, so the round trip relies on the device culture staying the same
				// between writing and reading.
				st.Date = DateTime.Parse(source.GetString("Date"));
			}
			catch (FormatException)
			{
				Debug.Log("Wrong date format: " + source.GetString("Date"));
			}
		}
		return st;
	}
	
	public string Serialize()
	{
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{"LocalSaveHash", LocalSaveHash},
			{"LocalDescription", LocalDescription},
			{"RemoteSaveHash", RemoteSaveHash},
			{"Date", Date.ToString()},
		};
	}

	public override string ToString()
	{
		return string.Format("LocalSaveHash: {0}, LocalDescription: {1}, RemoteSaveHash: {2}, Date: {3}",
			LocalSaveHash, LocalDescription, RemoteSaveHash, Date);
	}
}
