/*
 * Facebook partner wrapper that sits in front of another payment service and forwards most calls
 * to it through its proxy base. Init starts the Facebook SDK. Its ready callback logs in with
 * email permission, fetches the user's id, name, gender and locale, and starts authorization with
 * an FbAuthRequest. When authorization completes, OnAuthorized merges saves on first login,
 * applies the Facebook locale, and syncs the profile and the friends who have the app installed.
 * If login fails, the wrapped service becomes active again and this wrapper removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Facebook.MiniJSON;
using UnityEngine;
using Boomlagoon.JSON;

internal class FacebookPlugin : ProxyPaymentService
{
	public Progress localProgress;
	public String localDescription;
	public String localHash;

	/// <summary>
	/// uid, data and textData stay null until the Graph user request in FbInit returns;
	/// GetAuthRequest and OnAuthorized read them, so they must run after it.
	/// </summary>
	protected String uid;
	protected String data;
	protected String textData;

	public FacebookPlugin()
	{

	}

	public override float GetAuthTimeout()
	{
		return 30; //facebook may require use to confirm email access so who knows how long it may take
	}

	public override String GetPartnerName()
	{
		return "FACEBOOK";
	}

	public override void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, String userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		Debug.Log("FB id:" + FB.AppId);
		FB.Init(() => FbInit(), null);
	}

	public override void Auth(String userID)
	{
	}

	public override bool AutoShare()
	{
		return true;
	}

	public override bool EnabledLeaderboards()
	{
		return false;
	}

	public override bool CanShare()
	{
		return true;
	}

	public override AuthRequest GetAuthRequest()
	{
		// Sends the Facebook user id, the "fba" tag, the Base64 of the UTF-8 user JSON and the
		// game id.
		return new FbAuthRequest(uid, "fba", data, GlobalSetup.GameId);
	}

	public override void InviteFriends()
	{
		Debug.Log("Invite!");
		FacebookDelegate del = appRequestCallback;
		// Opens the Facebook request dialog with the localized invite text and no preset
		// recipients or filters; appRequestCallback only logs the outcome.
		FB.AppRequest(Localization.Get("InviteFriendText"), null, string.Empty, null, null, string.Empty, string.Empty, del);
	}

	void appRequestCallback(FBResult result)
	{
		Debug.Log("appRequestCallback");
		if (result != null)
		{
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj = 0;
			// A response holding "cancelled" is treated as cancelled even if it also holds
			// "request"; one with neither key is ignored.
			if (responseObject.TryGetValue("cancelled", out obj))
			{
				Debug.Log("Request cancelled");
			}
			else if (responseObject.TryGetValue("request", out obj))
			{
				Debug.Log("Request sent");
			}
		}
	}

	public override void ReportCampaignCompleted(Campaign campaign)
	{
		base.ReportCampaignCompleted(campaign);
	}

	public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		base.NotifyWhenLivesFull(onlyWhenEmpty);
	}

	void FbInit()
	{
		FB.Login("email", (FBResult result) =>
		         {
			Debug.Log("Result: " + result + " isLoggedIn: " + FB.IsLoggedIn);

			if (FB.IsLoggedIn)
			{
				uid = FB.UserId;
				Debug.Log("FB info, userId:" + FB.UserId);
				// The nested Graph call runs only after login succeeds, and authorization starts
				// only inside its callback, so the auth request carries the fetched profile.
				FB.API("/" + FB.UserId + "?fields=id,name,gender,locale", Facebook.HttpMethod.GET, aResult =>
				{
					textData = aResult.Text;
					Debug.Log("user data:" + textData);
					data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(textData));
					AuthRequest authRequest = GetAuthRequest();
					StartCoroutine(RequestAuthCoroutine(authRequest));
				});
			}
			else
			{
				// Login failed or was declined: the wrapped service becomes the active payment
				// service again, this component is destroyed, and the login buttons are refreshed
				// to match.
				The.paymentService = paymentService;
				Destroy(this);
				LoginButtons.SyncAllLoginButtons();
			}
		});
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();

		// A stored auth_info string marks an earlier Facebook login; without it, server save data
		// is fetched for merging and the marker is written.
		if (!HasBeenLoggedIn())
		{
			Debug.Log("First login with facebook");
			StartCoroutine(SendPostRequest(The.IntegrationService.SaveInfoRequest(), request =>
			{
				try
				{
					SaveLogInfo saveInfo = WWWRequestEncoder.DecodeResponse(request, SaveLogInfo.Deserialize);
					// With local progress present the player chooses between local and server
					// saves; otherwise any server save is applied directly.
					if (localProgress != null)
						StartCoroutine(The.IntegrationService.ShowMergeDialog(localProgress, "local save", saveInfo));
					else if (saveInfo != null)
						The.IntegrationService.ResolveMergeDialogAsServer(saveInfo, null);
					Debug.Log("Local save hash: " + localHash + ", remote: " + (saveInfo != null
						                                                           ? saveInfo.saveHash
						                                                           : "none"));
				}
				catch (ErrorException error)
				{
					Debug.LogError("Error caught: " + error.error);
				}
				catch (Exception ex)
				{
					Debug.LogError("Exception:" + ex);
					throw;
				}
			}));

			AuthorizationInfo info = new AuthorizationInfo(uid, "FACEBOOK");
			SetAuthorizationInfo(info.Serialize());
		}

		Debug.Log("----------- userData:" + textData);
		// textData is the profile JSON captured in FbInit; its locale, name, id and gender feed
		// the language choice and the profile sync below.
		var userData = (Hashtable)JSON.JsonDecode(textData);
		Debug.Log("----------- userData hashtable:" + userData);

		LanguageUtils.TrySetLanguage((string)userData["locale"], GetDefaultLanguage());

		StartCoroutine(SendPostRequest(The.IntegrationService.SyncMyInfoRequest((string)userData["name"], "https://graph.facebook.com/" + (string)userData["id"] + "/picture", (string)userData["gender"], 0, LanguageConfig.CurrentLanguage.ToString()),
		               www =>
		{
			Debug.Log("Sync my info done");
		}));

		Debug.Log("Requesting friends...");
		FB.API("/me/friends?fields=id,name,installed", Facebook.HttpMethod.GET, OnFriendsReceived);
	}

	private void OnFriendsReceived(FBResult result)
	{
		Debug.Log("Friends received:" + result.Text);
		var obj = (Hashtable)JSON.JsonDecode(result.Text);
		List<AbstractRequest> friendRequests = new List<AbstractRequest>();
		var friends = (ArrayList)obj["data"];
		// Only entries that contain an "installed" key are synced; others are dropped.
		foreach (Hashtable friend in friends)
		{
			if (friend.ContainsKey("installed"))
				friendRequests.Add(new SyncFriend((String)friend["id"], (String)friend["name"], "https://graph.facebook.com/" + (String)friend["id"] + "/picture", String.Empty, null));
		}
		Debug.Log("Will sync " + friendRequests.Count + " friends");
		StartCoroutine(
		               The.IntegrationService.SendPostRequestArray(
			               The.IntegrationService.SyncFriendsRequest(null), new List<AbstractRequest>(friendRequests),
			               request =>
			{
				Debug.Log("Sync my friends done");
				var syncFriends = WWWRequestEncoder.DecodeResponse(request, GetFriendsResponse.Deserialize);
				The.IntegrationService.UpdateFriends(syncFriends.friends);
			},
			               request => { Debug.Log("SyncFriendsRequest Failed"); }));

		//These friends are local friends so they will not be retreived from the server later!
		//Set these mannualy.
		if (The.IntegrationService.CurrentAuth == null)
		{
			// With no current server auth the friends list is filled directly from the Facebook
			// entries, copying uid, name, last name and photo.
			List<FriendInfo> finfo = new List<FriendInfo>();
			foreach (SyncFriend sync in friendRequests)
			{
				FriendInfo fi = new FriendInfo();
				fi.uid = sync.uid;
				fi.name = sync.name;
				fi.lastName = sync.lastName;
				fi.photo = sync.photo;
				finfo.Add(fi);
			}

			The.IntegrationService.UpdateFriends(finfo);
		}
	}

	#region ShareHandling

	public override void CallStreamPublish(ShareObject shareObject, bool automatic)
	{
		Debug.Log("User: " + FB.UserId + " isLoggedIn: " + FB.IsLoggedIn);
		Debug.Log("Type: " + shareObject.type);
		// Automatic shares post a score only for Win shares; other automatic types do nothing.
		// Manual shares open the Facebook feed dialog.
		if (automatic)
		{
			if (shareObject.type == ShareActionTypes.Win)
			{
				FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.POST, result =>
				{
				}, new Dictionary<string, string>()
				{
					{"score", The.gameLogic.score.GetValue().ToString()}
				});
			}
		}
		else
		{
			FB.Feed(FB.UserId, shareObject.imageHref, shareObject.title, shareObject.title, shareObject.message,
			        shareObject.imageUrl, string.Empty, shareObject.actionText, shareObject.actionHref);
		}
	}

	public override void FetchFriendScores(String friendId, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback)
	{
		// Reads the app's score list and calls scoreCallback once per entry whose user id equals
		// friendId, so it may never be called. Scores are unboxed as double before truncation to
		// long, so the JSON decoder must return numbers as double.
		FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.GET, result =>
		{
			var responseObject = (Hashtable)JSON.JsonDecode(result.Text);
			foreach (Hashtable item in (ArrayList)responseObject["data"])
				if ((String)((Hashtable)item["user"])["id"] == friendId)
					scoreCallback(new FriendScores(friendId, (long)(double)item["score"]));
		}, new Dictionary<string, string>()
		{
			{"access_token", FB.AccessToken}
		});
	}

	#endregion

	protected void SetAuthorizationInfo(String data)
	{
		PlayerPrefs.SetString("auth_info", data);
	}

	protected String GetAuthorizationInfo()
	{
		return PlayerPrefs.GetString("auth_info");
	}

	protected bool HasBeenLoggedIn()
	{
		// Any non-empty auth_info in PlayerPrefs counts as a prior login; SetAuthorizationInfo
		// writes it on first login.
		return !String.IsNullOrEmpty(GetAuthorizationInfo());
	}

    public override bool CanLoginWithFacebook()
    {
        return false;
    }

	public override bool CanLoginWithGoogle()
	{
		return false;
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}


	public override bool CanLoginWithOk()
	{
		return false;
	}
}
