/*
 * Defines the contract a platform payment and social integration must fulfil, and the callback
 * interface it reports back through. A caller passes an IntegrationCallback and a PurchaseCallback
 * to Init, or swaps the integration callback later with SetCallback; the service then signals
 * login failures, connection errors, rubies changes, friends and payment-system readiness through
 * it. Purchases are requested by ItemType.
 */
using System.Collections;

public interface IPaymentService
{
    void InviteFriends();

    string GetPartnerUrl();
    string GetPartnerName();
    /// <summary>
    /// Returns an IEnumerator, letting the caller drive the request step by step rather than
    /// waiting on one call.
    /// </summary>
    IEnumerator RequestAuthCoroutine(AuthRequest request);
    AuthRequest GetAuthRequest();
    void Auth(string userID);
    void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid);
    void Purchase(ItemType type);
    void OnFirstRun();
    void SyncFriends(string syncData);
    
    void SetCallback(IntegrationCallback aCallback);
    void NotifyWhenLivesFull(bool onlyWhenEmpty);
    void ShowLeaderboard(Campaign campaign, int levelIndex);
    /// <summary>
    /// Results arrive through scoreCallback rather than as a return value.
    /// </summary>
    void FetchFriendScores(string uid, Campaign campaign, int levelIndex, System.Action<FriendScores> scoreCallback); 
    string GetClientId();
    string GetClientName();
    string GetItemPrice(ItemType type);
    void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, System.DateTime updateTime);
    bool IsFriendsSupported();
    void ParseParams(string userid = "");
    void CallStreamPublish(ShareObject shareObject, bool automatic);
    void ReportCampaignCompleted(Campaign campaign);
    ItemType[] ListAvailableRubiesPacks();
    float GetAuthTimeout();

    void IncomeTimerEnded(WealthType wealthType);
    bool CanLoginWithFacebook();
    bool CanLoginWithOk();
    bool CanLoginWithGoogle();
    bool CanShare();
    bool AutoShare();
    bool EnabledLeaderboards();
    void ProcessGift(GiftResponse giftResponse);
}

public interface IntegrationCallback
{
    void OnLoginFailed(string message);
    void OnConnectionFailed(string errorMessage);
    void OnAuthorizationSuccessSaveReady();
    void OnRubiesChanged();
    void OnLoadFromBackup();
    void OnFriendsReceived();
    void OnPaymentSystemInit();
}
