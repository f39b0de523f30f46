using System.Collections.Generic;
using UnityEngine;

internal class PublisherConfig
{
	public AssetBundleServers FastAssetBundleServers;

	public AssetBundleServers SlowAssetBundleServers;

	public Dictionary<Pack, AssetBundleServers> OverrideHostingFast = new Dictionary<Pack, AssetBundleServers>();

	public Dictionary<Pack, AssetBundleServers> OverrideHostingSlow = new Dictionary<Pack, AssetBundleServers>();

	public PublisherConfig()
	{
	}
}

/// <summary>
/// Maps a server base URL to its weight; a URL is skipped while its base plus file is listed in
/// BuildSetup.brokenUrls.
/// </summary>
internal class AssetBundleServers : DictionaryFixed<string, int>
{
	public AssetBundleServers()
	{
	}

	public string GetPath(string file)
	{
		int num = 0;
		foreach (var keyValuePair in this)
		{
			// Total weight counts only servers that still work for this file.
			num += (BuildSetup.brokenUrls.Contains(keyValuePair.Key + file) ? 0 : keyValuePair.Value);
		}
		if (num > 0)
		{
			// Hashing the device id sends one device to the same server each time. With weights 3
			// and 1, a remainder of 0 to 2 picks the first server and 3 picks the second.
			int num1 = Mathf.Abs(Encryption.HashInt(GlobalSetup.DeviceID)) % num;
			foreach (var keyValuePair1 in this)
			{
				var key = keyValuePair1.Key + file;
				if (BuildSetup.brokenUrls.Contains(key))
				{
					continue;
				}
				if (keyValuePair1.Value > num1)
				{
					return key;
				}
				num1 -= keyValuePair1.Value;
			}
		}
		Debug.LogError("No servers available");
		// When every server is broken or has zero weight, the first entry is used anyway; an empty
		// map gives an empty string.
		foreach (var keyValuePair2 in this)
		{
			return keyValuePair2.Key + file;
		}
		return string.Empty;
	}
}
