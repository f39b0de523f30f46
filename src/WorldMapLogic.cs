/*
 * Bootstraps the world map scene. Awake checks project settings and publishes the static Instance.
 * Start registers prefabs, starts the integration service with this object as its callback
 * receiver, and hooks screen-size changes to ResizeScreen. The connection-failure and save-ready
 * callbacks sync the login buttons, and save-ready also opens the campaigns popup. In the editor
 * both paths first pass a fixed one-entry friend list to SyncFriends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapLogic : MonoBehaviour, IntegrationCallback
{
	public List<PrefabConfig> prefabConfig;
	public static WorldMapLogic Instance;

	void ShowButtons()
	{
		LoginButtons.SyncAllLoginButtons();
	}

	void Awake()
	{
		GlobalSetup.CheckProjectSettings();

		Instance = this;
	}

	void Start()
	{
		PrefabLibrary.Add(prefabConfig);

		The.IntegrationService.StartSystem(this);

		ScreenManager sm = GetComponent<ScreenManager>();
		sm.onScreenSizeChanged = ResizeScreen;
		// Called once directly so the map is laid out before any size change is reported.
		ResizeScreen();
	}

	/// <summary>
	/// Updates the global resize factor first, then resizes the map only if one exists.
	/// </summary>
	public void ResizeScreen()
	{
		GuiBase.UpdateResizeKoef(false);
		if (WorldMap.GetInstance() != null)
		{
			WorldMap.GetInstance().ResizeWorldMap();
		}
	}

	public void OnLoginFailed(string message)
	{

	}

	public void OnConnectionFailed(string errorMessage)
	{
		if (Application.isEditor)
		{
			The.IntegrationService.PaymentService.SyncFriends("[{\"uid\":\"100000000000001\",\"name\":\"Jane Sample\",\"photo\":\"https://graph.facebook.com/100000000000001/picture\",\"lastName\":\"\"}]");
		}
		ShowButtons();
	}

	public void OnAuthorizationSuccessSaveReady()
	{
		if (Application.isEditor)
		{
			Debug.Log("Sending friends");
			The.IntegrationService.PaymentService.SyncFriends("[{\"uid\":\"100000000000001\",\"name\":\"Jane Sample\",\"photo\":\"https://graph.facebook.com/100000000000001/picture\",\"lastName\":\"\"}]");
		}
		ShowButtons();
		// The map opens once the save is loaded.
		GuiBase.StartCampaignsPopup();
	}

	public void OnRubiesChanged()
	{
		Debug.Log("OnRubiesChanged");
	}

	public void OnLoadFromBackup()
	{
		Debug.Log("OnLoadFromBackup");
	}

	public void OnFriendsReceived()
	{
	}

	public void OnPaymentSystemInit()
	{
		Debug.Log("OnPaymentSystemInit");
	}

	void Update()
	{
		Cheats();
	}

	/// <summary>
	/// Runs only with GlobalSetup.Cheats on: F6 saves progress, and F11 unlocks every configured
	/// campaign and each of its levels.
	/// </summary>
	private void Cheats()
	{
		if (!GlobalSetup.Cheats)
			return;

		if (Utils.GetKeyDown(KeyCode.F6))
		{
			Session.SaveProgress();
		}
		if (Utils.GetKeyDown(KeyCode.F11))
		{
			foreach (KeyValuePair<Campaign, CampaignConfig> campaignConfigPair in CampaignSetup.Campaigns)
			{
				Session.Progress.UnlockCampaign(campaignConfigPair.Key);
				foreach (LevelConfig config in CampaignSetup.Campaigns[campaignConfigPair.Key].Levels)
				{
					Session.Progress.UnlockLevel(config);
				}
			}
		}
	}
}
