/*
 * Payment service that grants purchases at once instead of charging for them. It authorizes with a
 * device-id AuthRequest and syncs friends from a JSON array. Init must run before Purchase: it
 * calls base.Init, stores the purchase callback that Purchase invokes, and then starts
 * authorization. SyncFriends sends the parsed friends as a batch and passes the server's reply to
 * UpdateFriends.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

class CheatsPaymentService : StandalonePaymentService
{
    /// <summary>
    /// Assigned only in Init; Purchase invokes it directly.
    /// </summary>
    private PurchaseCallback callback;

    public override AuthRequest GetAuthRequest()
    {
        return new AuthRequest(SystemInfo.deviceUniqueIdentifier, "dua");
    }

    public override void Auth(string userID)
    {
        // The userID argument is not used; the request always comes from GetAuthRequest, built
        // from the device identifier.
        StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
    }

    public override void ParseParams(string userid = "")
    {
    }

    public override void InviteFriends()
    {
    }

    public override string GetPartnerName()
    {
        return "DUA";
    }

    public override void OverwriteUserId(string userid)
    {
    }

    public override void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
    {
        base.Init(anPurchaseCallback, aCallback, userid);
        this.callback = anPurchaseCallback;
        this.Auth(userid);
    }

    public override void Purchase(ItemType type)
    {
        switch (type)
        {
            case ItemType.premium_account:
                callback(type, 1, 1);
                break;
            default:
                // The reported balance is the current rubies plus the item value, and amountAdded
                // is the item value alone. For example, 100 rubies and an item worth 50 give
                // callback(type, 150, 50).
                callback(type, The.IntegrationService.Get(WealthType.RUBIES) + IntegrationService.GetItemValue(type), IntegrationService.GetItemValue(type));
                break;
        }
    }

    public override void OnFirstRun()
    {
    }

    public override void SyncFriends(string syncData)
    {
        // Empty input and the literal "TestVKFriends" are ignored without parsing.
        if (string.IsNullOrEmpty(syncData) || syncData == "TestVKFriends")
        {
            return;
        }

        Debug.Log("Sync friends:" + syncData);
        
        JSONArray jsonArray = JSONArray.Parse(syncData);
        // An empty array sends nothing.
        if (jsonArray.Length > 0)
        {
            var vKFriends = new List<SyncFriend>();
            foreach (var jsonValue in jsonArray)
            {
                var jsonFriend = jsonValue;
			    // Each element is turned back into a JSON string and deserialized separately.
			    SyncFriend vkFriend = SyncFriend.Deserialize(jsonFriend.ToString());
			    vKFriends.Add(vkFriend);
            }

            var requests = new List<AbstractRequest>();

			foreach (var vkFriend in vKFriends)
			{
				// Each parsed friend is rebuilt as a new request object with null as its fifth
				// argument, so the batch holds AbstractRequest items.
				requests.Add(new SyncFriend(vkFriend.uid, vkFriend.name,
                    vkFriend.photo, vkFriend.lastName, null));
			}

            // On success the reply is decoded as a GetFriendsResponse and its friends replace the
            // service's friend data. The failure callback does nothing.
            StartCoroutine(The.IntegrationService.SendPostRequestArray(The.IntegrationService.SyncFriendsRequest(null), requests, 
                (request) =>
                {
                    Debug.Log("Sync my friends done");
                    GetFriendsResponse vkFriendsResponse = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request,
                        GetFriendsResponse.Deserialize);

                    The.IntegrationService.UpdateFriends(vkFriendsResponse.friends);
                }, (request) =>
                    {
                    }));
        }
    }

    public override string GetClientId()
    {
        return GlobalSetup.DeviceID;
    }

    public override void OnAuthorized()
    {
    }

    public override Language GetDefaultLanguage()
    {
        return Language.English;
    }

    public override bool EnabledLeaderboards()
    {
        return true;
    }
}
