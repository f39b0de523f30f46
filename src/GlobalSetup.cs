/*
 * Holds process-wide settings as static fields and loads the project configuration that several
 * members read. A config arrives through SetProjectConfig or, when none is set, through
 * CheckProjectSettings loading the "ProjectConfig" resource. SetProjectConfigRaw keeps only the
 * first non-null config, derives GameId from its bundle ID, captures the device ID and calls
 * BuildSetup.Init. GameVersion and IsLanguageAllowed dereference projectConfig, so a config must
 * be set before they are used; BuildVersion instead returns 0 with a warning.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public static class GlobalSetup
{
	public static bool CheckSpeedHack = true;
	public static float CameraScaleForPhones = 0.8f;
	public static float UnitsScaleForPhones = 1.15f;
	public static float CameraOffsetForPhones = 0.8f;
	internal const string GameType = "Steam Defense";
	public static string GameId = string.Empty;
	internal static bool enableAI = true;
	internal static bool allowFullScreen = true;
	internal static bool allowShortCuts = true;
	internal static bool allowScreenShots = true;
	public static int LevelOfStatistic = 3;
	internal static int NetworkProtocolVersion = 0x1;
	internal const int CurrentSaveFormatVersion = 1;
	internal static string DeviceID;
	internal static bool AllowAutoBuildUnits = true;
	internal static bool AllowAutoResearchUnits = true;
	internal static bool CheckMemoryHacking = true;
	internal static string LobbyVersion = "1";

	internal static string StatisticsPath = @"http://game.example/stats/stats.php";
	public static string BenchmartPath = @"http://game.example/benchmark/benchmark.php";



	internal static readonly string MasterServerAddress = @"master.game.example";
	/// <summary>
	/// Static initializers run in textual order, so LobbyVersion is already "1" here; later changes
	/// to LobbyVersion do not rebuild this string.
	/// </summary>
	internal static string LobbyServerAddress = @"http://lobby.game.example/adlobby" + LobbyVersion + @"/rest/";
	public static readonly string LobbyServersUrl = string.Empty;
	public static bool StatisticEnabled = true;
	internal static bool ForceComix;
	internal static bool ShowLog;
	internal static bool Developer = false;
	internal static bool MultiplayerProgressFromCampaign = false;
	/// <summary>
	/// Copies the lobby address once at initialization, so reassigning LobbyServerAddress
	/// afterwards leaves this value unchanged.
	/// </summary>
	internal static string LobbyServerAddressPayments = LobbyServerAddress;
	public static int WealthKey = 2074121925;
	public static MultiplayerKind[] MultiplayerTypes = new [] {MultiplayerKind.Deathmatch};

	[PublicAPI]
	public static HashSet<Language> AllowedLaunguages = new HashSet<Language>
	{
		Language.English, Language.Russian, Language.Chinese,
		Language.Latvian, Language.Spanish, Language.Dutch
	};

	public static bool CheatsInfo = false;

	internal static HashSet<Campaign> AllowedCampaigns = new HashSet<Campaign>
	{
		Campaign.FirstCampaign, Campaign.SecondCampaign, Campaign.ThirdCampaign, Campaign.FourthCampaign, Campaign.Update
	};

	public static bool Cheats;
	internal static bool NetworkCheats = false;

	internal static bool EncryptSave;
	internal static bool EncryptWealth;
	internal static bool CheckHash = true;

	public static bool MoveWithTouch = false;
	public static bool KeyboardPresent = true;

	/// <summary>
	/// Only SetProjectConfigRaw assigns this, and only while it is still null, so the first
	/// non-null config stays for the process.
	/// </summary>
	public static ProjectConfig projectConfig { get; private set; }

	public static int BuildVersion
	{
		get
		{
			if (projectConfig == null)
			{
				Debug.LogWarning("ProjectConfig = null");
				return 0;
			}
			return projectConfig.LastBuildVersion;
		}
	}

	internal static string GameVersion
	{
		// Example: a Version of 1.2 and a LastBuildVersion of 45 give "1.2.45".
		get { return string.Format("{0}.{1}", projectConfig.Version, projectConfig.LastBuildVersion); }
	}

	internal static int AssetBundleVersion
	{
		get { return BuildVersion; }
	}


	internal static void CheckProjectSettings()
	{
		if (projectConfig == null)
		{
			// Loads the resource as a Transform and takes its ProjectConfig component.
			SetProjectConfigRaw(((Resources.Load("ProjectConfig", typeof (Transform)) as Transform).GetComponent<ProjectConfig>()));
		}
	}

	public static void EnableDeveloper()
	{
		ShowLog = true;
		Developer = true;
		// Changes the current partner's config object in place rather than a copy of it.
		var config = PartnerSetup.CurrentPartnerConfig;
		config.ProfilesEnabled = true;
		config.KeyOptionsEnabled = true;
		config.FullMultiplayer = true;
		config.MultiplayerDisabled = false;
	}

	public static bool IsLanguageAllowed(Language parsed)
	{
		// A language must appear both in the static set and in the project config's list.
		return AllowedLaunguages.Contains(parsed) && projectConfig.Languages.Contains(parsed);
	}

	public static BuildTargetGroupDaldeRio Platform;

	public static void SetProjectConfig(ProjectConfig config)
	{
		if (projectConfig == null)
		{
			SetProjectConfigRaw(config);
		}
		// When config is null the raw setter does nothing, so this call falls back to loading the
		// config from resources.
		CheckProjectSettings();
	}

	private static void SetProjectConfigRaw(ProjectConfig config)
	{
		// Device ID and BuildSetup.Init run only on the first call with a config, but the platform
		// is recomputed on every call.
		if (projectConfig == null && config != null)
		{
			projectConfig = config;
			if (projectConfig != null)
			{
				// Example: a bundle ID of "com.studio.steamdefense" has the last segment
				// "steamdefense", giving the GameId "ste"; that segment needs at least three
				// characters for Substring.
				var bundleIdParts = projectConfig.BundleID.Split(new[] {'.'});
				var gameId = bundleIdParts[bundleIdParts.Length - 1].Substring(0, 3);
				Debug.Log("Game Identifier:" + gameId);

				GameId = gameId;
			}
			DeviceID = SystemInfo.deviceUniqueIdentifier;
			BuildSetup.Init();
		}
		Platform = GetPlatform();
	}

	private static BuildTargetGroupDaldeRio GetPlatform()
	{
		// Returns Standalone on every platform.
		return BuildTargetGroupDaldeRio.Standalone;
	}
}
