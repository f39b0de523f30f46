/*
 * Offline partner service with no purchases. Init stores the purchase callback and calls Auth,
 * which after a 0.1 s coroutine delay marks the integration ready, reports a save-ready
 * authorization and grants the premium account. First run seeds 5 lives and 20 rubies, and
 * quitting opens the URL stored in a play.url file beside the player.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Kongregate.Mobile.MiniJSON;
using System.Collections.Generic;

internal class NopayPaymentService : StandalonePaymentService
{
	private PurchaseCallback callback;

	public NopayPaymentService()
	{ }

		
		private void OnApplicationQuit()
		{
			string playerFolder = Application.dataPath;
			// Application.dataPath points inside the app bundle on macOS and into the data folder
			// on Windows, so the relative steps climb to the folder that holds the player; other
			// platforms read from the data path itself.
			if(Application.platform == RuntimePlatform.OSXPlayer )
			{
				playerFolder += "/../../";
			}
			else if(Application.platform == RuntimePlatform.WindowsPlayer)
			{
				playerFolder += "/../"; 
			}
			else
			{
				playerFolder += "/";
			}
			
			var gameUrl = File.ReadAllText(playerFolder + "play.url");
			
			Application.OpenURL(gameUrl);

	}
		public override AuthRequest GetAuthRequest()
	{
		return null;
	}

	public override void Auth(String userID)
	{
		StartCoroutine(FakeAuth());
	}

	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		The.IntegrationService.Ready = true;
		integrationCallback.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override void ParseParams(String userid = "")
	{
	}

	public override String GetPartnerName()
	{
		return "NOPAY";
	}

	public override void OverwriteUserId(String userid)
	{
	}

	public override void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, String userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		callback = anPurchaseCallback;
		Auth(userid);
	}

	public override void Purchase(ItemType type)
	{
		
	}

	public override void OnFirstRun()
	{
		The.IntegrationService.Set(WealthType.LIVES, 5);
		The.IntegrationService.Set(WealthType.RUBIES, 20);
	}

	public override void SyncFriends(String syncData)
	{
	}

	public override String GetClientId()
	{
		return GlobalSetup.DeviceID;
	}

	public override void OnAuthorized()
	{
		The.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
	}

	public override Language GetDefaultLanguage()
	{
        return Language.English;
	}
	
	public override String GetItemPrice(ItemType type)
	{
		// Prices are shown through the localized template, filled with the float price.
		return string.Format(Localization.Get("no_item_name_template"), The.IntegrationService.GetItemPriceFloat(type));
	}
}
