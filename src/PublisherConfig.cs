/*
 * Holds weighted asset bundle server tables, with per-pack overrides. GetPath picks one server per
 * file by weight, skipping known broken URLs. The pick comes from a hash of the device ID, so one
 * device keeps getting the same server while the table and the broken list stay the same.
 */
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

internal class AssetBundleServers : DictionaryFixed<string, int>
{
	public AssetBundleServers()
	{
	}

	public string GetPath(string file)
	{
		int totalWeight = 0;
		foreach (var server in this)
		{
			// Broken URLs add no weight, so they cannot be picked in the second loop.
			totalWeight += (BuildSetup.brokenUrls.Contains(server.Key + file) ? 0 : server.Value);
		}
		if (totalWeight > 0)
		{
			// Example: weights A=3 and B=1 give 4; a pick of 2 returns A, and a pick of 3 skips A,
			// leaves 0, and returns B.
			int pick = Mathf.Abs(Encryption.HashInt(GlobalSetup.DeviceID)) % totalWeight;
			foreach (var server in this)
			{
				var url = server.Key + file;
				if (BuildSetup.brokenUrls.Contains(url))
				{
					continue;
				}
				if (server.Value > pick)
				{
					return url;
				}
				pick -= server.Value;
			}
		}
		// When every server is broken or has zero weight, this returns the first server even if it
		// is broken, or an empty string when the table is empty.
		Debug.LogError("No servers available");
		foreach (var server in this)
		{
			return server.Key + file;
		}
		return string.Empty;
	}
}
