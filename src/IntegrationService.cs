/*
 * Connects the game to a partner payment service and a REST backend. Init builds the payment
 * service, restores wealth and queued transactions from PlayerPrefs, then InitSystemCoroutine
 * waits for currentAuth or Ready, may switch partner, and compares local and server saves by hash,
 * ending in a callback or a merge dialog. Request builders return null without currentAuth and
 * otherwise let currentAuth wrap the request; the SendPostRequest helpers send it and pass the
 * result to a lambda. Wealth changes update playerWealth and are then reported to the server;
 * failed reports are queued, persisted and retried every ten seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Common;
using Boomlagoon.JSON;
using Integration;
using UnityEngine;
using Object = UnityEngine.Object;
using HTTP;

public partial class IntegrationService : SingletonScript, IntegrationCallback, PlayerWealth
{
	public TextAsset publicKey;
	/// <summary>
	/// Prefab that ShowMergeDialog creates under the 2D UI root. When it is null no buttons are
	/// offered, but the merge is still decided automatically once the server save has loaded.
	/// </summary>
	public GameObject MergeDialog;

	public TextAsset OpenExternalUrlJS;

    /// <summary>
    /// Starts with a null token and is replaced in the auth-disabled branch of InitSystemCoroutine.
    /// Its bonuses list is the queue that ShowGiftsAndBonusesPopup works through, and ping, gift
    /// and bonus responses append to it.
    /// </summary>
    public LoginData LoginData = new LoginData(null);

    /// <summary>
    /// A non-null value means authorized. InitSystemCoroutine polls it, most request builders
    /// return null while it is null, and WrapRequest throws.
    /// </summary>
    public AuthData currentAuth;
    
    internal bool EnqueOnlineSave = false;

    /// <summary>
    /// Log of upload attempts. SaveProgressCoroutine starts one entry per upload, and HasHash lets
    /// the startup comparison and the NewerSaveExists path recognise a server hash that is already
    /// recorded.
    /// </summary>
    internal SaveTransactions saveTransactions;
    internal FriendInfo myInfo;
    internal PlayerInfoResponse myPlayerInfo;
    /// <summary>
    /// Serialises uploads. A top-level SaveProgressCoroutine waits while an earlier RealTimer of
    /// 300 is still running. Each final path of the upload callback sets it to null, which lets the
    /// next save start early.
    /// </summary>
    private RealTimer saveTimer;

    /// <summary>
    /// QueueSize and GetOpponentInfo treat null as having no multiplayer session.
    /// </summary>
    internal MultiplayerState multiplayerState;

    /// <summary>
    /// Passed to every PaymentSystemFactory.CreatePaymentService call and to every payment service
    /// Init call in this class.
    /// </summary>
    private PurchaseCallback defaultPurchaseCallback = new PurchaseCallback(DefaultPurchaseCallback.PurchaseMade);
    /// <summary>
    /// Holds the hash of the last local save and the last known server hash. HasLocalProgress and
    /// HasRemoteProgress compare these values. SaveCurrentState persists it under saveInfo, and
    /// InitSystemCoroutine reads it back.
    /// </summary>
    private SaveProgressState saveState = new SaveProgressState();
    private bool ready = false;

    /// <summary>
    /// ManualInit creates an empty instance; Init replaces it with the copy read from the prefs key
    /// "wealth".
    /// </summary>
    private ServerSynchronizedWealth playerWealth;
	/// <summary>
	/// Queue of wealth transactions that the server has not yet accepted, persisted under
	/// "wealthTransactions" by SaveCurrentState.
	/// </summary>
	private TransactionContainer transactionContainer = new TransactionContainer();

    /// <summary>
    /// The game-side listener, set by Init. Most forwarding methods below call it without a null
    /// check, so Init must run before them.
    /// </summary>
    private IntegrationCallback callback;
    /// <summary>
    /// Makes Init run its setup only once. Later calls only swap the callback and repeat the ready
    /// signal.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Holds a timer for the next timed income of each resource. Update only acts on the LIVES
    /// entry.
    /// </summary>
    private DictionaryFixed<WealthType, DateTimeTimer> incomeMap = new DictionaryFixed<WealthType, DateTimeTimer>();

    /// <summary>
    /// Static, so the mass-gift prompt is offered at most once per process, whichever instance
    /// shows it.
    /// </summary>
    private static bool shownMassGiftRequest;

    /// <summary>
    /// Id of the last chat message received. It is sent with the next get or send chat request.
    /// </summary>
    private int lastChatPos = 0;

    /// <summary>
    /// Set when the local save throws InvalidSaveException. Outcomes with no usable save then go to
    /// OnLoadFromBackup instead of starting fresh.
    /// </summary>
    private bool localSaveBroken;

    /// <summary>
    /// Keyed by friend uid. UpdateFriends keeps it in step with the server list.
    /// </summary>
    private DictionaryFixed<string, FriendInfo> ourFriends = new DictionaryFixed<string, FriendInfo>();

    /// <summary>
    /// Stays null until AddGifts creates it; the CurrentGifts property covers the null case.
    /// </summary>
    private List<GiftResponse> currentGifts = null;
    internal bool shownGiftPopup = false;
    internal bool GotAtLeastOneFriendInfo = false;

    /// <summary>
    /// Set when a ping returns ServerOverloaded. It stretches the ping interval and makes GetChat
    /// return without sending.
    /// </summary>
    private bool lightMode = false;
    /// <summary>
    /// Incremented by each top-level save. Callbacks of an older save compare the token they
    /// captured against it and stop when the two differ.
    /// </summary>
    private int globalToken = 0;

    /// <summary>
    /// Returns false until a payment service has been created.
    /// </summary>
    public bool IsFriendsSupported()
    {
        if (The.paymentService == null)
        {
            return false;
        }

        return PaymentService.IsFriendsSupported();
    }

    public string GetPartnerCurrencyIcon()
    {
        return PartnerSetup.CurrentPartnerConfig.PartnerCurrencyIcon;
    }

    public string GetPartnerShareIcon()
    {
        return PartnerSetup.CurrentPartnerConfig.PartnerShareIcon;
    }

    public bool CanShare()
    {
        return The.paymentService.CanShare();
    }

    public bool EnabledLeaderboards()
    {
        return The.paymentService.EnabledLeaderboards();
    }

    public bool AutoShare()
    {
        return The.paymentService.AutoShare();
    }

    public string GetPartnerUrl()
    {
        return The.paymentService.GetPartnerUrl();
    }

    public void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        The.paymentService.ShowLeaderboard(campaign, levelIndex);
    }

    /// <summary>
    /// Never returns null. While no gift has arrived, each read returns a new empty list, so
    /// anything added through it is lost until AddGifts has created the backing list.
    /// </summary>
    public List<GiftResponse> CurrentGifts
    {
        get
        {
            return currentGifts ?? new List<GiftResponse>();
        }
        set { currentGifts = value; }
    }

    /// <summary>
    /// Gives playerWealth an empty value; Init later replaces it with the copy stored in prefs.
    /// </summary>
    protected override void ManualInit()
    {
        playerWealth = new ServerSynchronizedWealth();
    }

    public bool Ready
    {
        get { return ready; }
        set { ready = value; }
    }

    public AuthData CurrentAuth
    {
        get
        {
            return currentAuth;
        }
        set
        {
            currentAuth = value;
        }
    }

    /// <summary>
    /// Returns an empty string when no payment service exists, so callers display nothing instead
    /// of throwing.
    /// </summary>
    public string GetItemPrice(ItemType type)
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }

        return The.paymentService.GetItemPrice(type);
    }

    /// <summary>
    /// Reads the price from the current partner config. A type missing from Prices logs a warning
    /// and gives 0.
    /// </summary>
    public float GetItemPriceFloat(ItemType type)
    {
        if (PartnerSetup.CurrentPartnerConfig.Prices.ContainsKey(type))
        {
            return PartnerSetup.CurrentPartnerConfig.Prices[type].price;
        }
        else
        {
            Debug.LogWarning("No price for: " + type + " Partner:" + PartnerSetup.Partner);
        }
        return 0;
    }

    /// <summary>
    /// Only the instance that registers as singleton becomes The.IntegrationService. The save log
    /// and the anchor loop start on every instance.
    /// </summary>
    void Awake()
    {
        
        if (RegisterSingleton())
        {
            The.IntegrationService = this;
        }

        saveTransactions = SaveTransactions.Create();
        
        StartCoroutine(UpdateAnchors());
    }

    /// <summary>
    /// Runs until the object or the coroutine is stopped, calling UIOptimizedAnchor.OnResize every
    /// three seconds.
    /// </summary>
    IEnumerator UpdateAnchors()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            UIOptimizedAnchor.OnResize();
        }
    }

    /// <summary>
    /// Replaces the payment service for a new uid. Clearing currentAuth and Ready first makes the
    /// wait loops in InitSystemCoroutine block until the new service authorizes. Then the whole
    /// startup flow runs again. Requires callback, so Init must have run.
    /// </summary>
    public void ReInitPayments(string uid)
    {
        Destroy(GetComponent<AbstractPaymentService>());

        currentAuth = null;
        Ready = false;

        The.paymentService = PaymentSystemFactory.CreatePaymentService(gameObject, defaultPurchaseCallback, this, uid, true);
        The.paymentService.ParseParams(uid);
        The.paymentService.Init(defaultPurchaseCallback, this, uid);

        callback.OnPaymentSystemInit();

        InitSystem();
    }

    // Partner and its config change together; the service is replaced as in ReInitPayments, but the
    // auth flow is not restarted (InitSystemCoroutine, one caller, waits for the new service itself).
    public void SwitchPaymentSystem(PartnerKind partner)
    {
        PartnerSetup.Partner = partner;
        PartnerSetup.CurrentPartnerConfig = PartnerSetup.Partners[partner];
        // Unity's Destroy takes effect at the end of the frame, so the old component still exists
        // while its replacement is created.
        Destroy(GetComponent<AbstractPaymentService>());

        The.paymentService = PaymentSystemFactory.CreatePaymentService(gameObject, defaultPurchaseCallback, this, string.Empty, true);
        The.paymentService.ParseParams(string.Empty);
        The.paymentService.Init(defaultPurchaseCallback, this, string.Empty);

        callback.OnPaymentSystemInit();
    }

    /// <summary>
    /// Instances that are not Master ignore the call. The first call builds the payment service,
    /// reads wealth and transactions, initialises the service and starts InitSystem. Later calls
    /// reuse all of that.
    /// </summary>
    public void Init(IntegrationCallback aCallback)
    {
		if (!Master)
		{
			return;
		}

        // A repeat call does not authorize or load again. It points the service at the new
        // callback, sends the ready signal at once and shows any pending gifts or bonuses.
        if (initialized)
        {
            callback = aCallback;
            The.paymentService.SetCallback(aCallback);
            aCallback.OnAuthorizationSuccessSaveReady();
            ShowGiftsAndBonusesPopup();
            return;
        }

        initialized = true;

        callback = aCallback;

        Debug.LogWarning("Integration service registered");
        // The service must exist and have parsed its params before ReadPrefs runs, because
        // GetPrefsKeyFor appends the client uid that it supplies.
        The.paymentService = PaymentSystemFactory.CreatePaymentService(gameObject, defaultPurchaseCallback, this, string.Empty, false);
        The.paymentService.ParseParams(string.Empty);
        
        // A null result means nothing usable was stored, so an empty wealth is used instead.
        playerWealth = ReadPrefs<ServerSynchronizedWealth>("wealth", ServerSynchronizedWealth.Deserialize);
        if (playerWealth == null)
        {
            Debug.Log("Created new ServerSynchronizedWealth");
            playerWealth = new ServerSynchronizedWealth();
        }

        transactionContainer = ReadPrefs<TransactionContainer>("wealthTransactions", TransactionContainer.Deserialize);
        if (transactionContainer == null)
        {
            Debug.Log("Created new transaction container");
            transactionContainer = new TransactionContainer();
        }
        // A failing service Init is only logged, so OnPaymentSystemInit and InitSystem still run;
        // the auth wait in InitSystemCoroutine then times out.
        try
        {
            The.paymentService.Init(defaultPurchaseCallback, this, string.Empty);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        
        // The callback is told the service exists before authorization has finished.
        callback.OnPaymentSystemInit();

        InitSystem();
    }

    /// <summary>
    /// Any non-empty "auth_info" string counts as a partner login; InitSystemCoroutine then
    /// switches to the partner it names.
    /// </summary>
    public bool HasLogedInWithPartner()
    {
        return !String.IsNullOrEmpty(PlayerPrefs.GetString("auth_info"));
    }

    internal AuthorizationInfo GetAuthorizationInfo()
    {
        return AuthorizationInfo.Deserialize(PlayerPrefs.GetString("auth_info"));
    }

    /// <summary>
    /// Stored as given. GetAuthorizationInfo deserializes it on the next start.
    /// </summary>
    public void SetAuthorizationInfo(string data)
    {
        PlayerPrefs.SetString("auth_info", data);
    }

    /// <summary>
    /// Throws instead of sending an unauthenticated request. Builders that check currentAuth first
    /// never reach the throw.
    /// </summary>
    internal void WrapRequest(AbstractRequest request)
    {
        if (currentAuth == null)
        {
            throw new Exception("Auth is null while wraping request: " + request);
        }
        currentAuth.WrapRequest(request);
    }

    void OnDisable()
    {
		if (!Master)
		{
			return;
		}
    }

    /// <summary>
    /// The hash argument only overwrites localSaveHash when it is not empty. All three values are
    /// written under bare keys, which ReadPrefs reaches through its fallback lookup.
    /// </summary>
    public void SaveCurrentState(string hash = "")
    {
        if (!String.IsNullOrEmpty(hash))
        {
            saveState.localSaveHash = hash;
        }
        
        // PlayerPrefs writes here are not flushed explicitly; they reach disk whenever Unity saves
        // prefs.
        SaveToPrefs("wealth", playerWealth);
        SaveToPrefs("wealthTransactions", transactionContainer);
        SaveToPrefs("saveInfo", saveState);
    }

	public IPaymentService PaymentService
	{
		get
		{
			return The.paymentService;
		}
		set
		{
			The.paymentService = value;
		}
	}

    /// <summary>
    /// A null request, as builders return without auth, ends the coroutine without ever calling the
    /// callback. Otherwise the callback gets the same WWWRequest whether the send succeeded or
    /// failed, so its decoder has to deal with failure.
    /// </summary>
    protected IEnumerator SendPostRequest(AbstractRequest request, Action<WWWRequest> callback)
    {
        if (request == null)
        {
            yield break;
        }

        Debug.LogWarning(Time.time + " " + request);

        // Encoding can also fail and return null; that case also ends silently.
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        if (www == null)
        {
            yield break;
        }
        
        // The coroutine itself has nothing to wait on after Send, so completion is only reported
        // through this callback. On an exception the same request is sent once more and that
        // outcome is final.
        www.www.Send((sent) => {
            if (sent.exception != null)
            {
                Debug.Log("Failed to process request to " + request.url + " error:" + sent.exception);

                //try again without fallback
                www.www.Send((resent) => {
	                if (resent.exception != null)
	                {
						Debug.Log("Failed to re-process request to " + request.url + " error:" + resent.exception);
		                callback(www);
	                }
	                else
	                {
						Debug.Log("Data received on request " + request.url + ": " + www.www.ResponseText());
		                callback(www);
	                }
                });
            }
            else
            {
                Debug.Log("Data received on request " + request.url + ": " + www.www.ResponseText());
                callback(www);
            }
        });
    }

	/// <summary>
	/// Sends a parent request together with a list of sub-requests. Unlike SendPostRequest, failure
	/// goes to the separate failed delegate. It is called with null when encoding fails and with
	/// the request after both send attempts fail. Success means transport success only; the
	/// response is not decoded here.
	/// </summary>
	public IEnumerator SendPostRequestArray(AbstractRequest request, List<AbstractRequest> list, Action<WWWRequest> callback, System.Action<WWWRequest> failed)
	{
		WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPostArray(request, list);
		if (www == null)
		{
			failed(null);
			yield break;
		}

		// As in SendPostRequest, the result comes only through these callbacks, so a caller
		// yielding on this coroutine is not held until the response arrives.
		www.www.Send((sent) => {
			if (sent.exception != null)
			{
				// Toggles wwwFallback on the response object before the single resend.
				sent.wwwFallback = !sent.wwwFallback;
				www.www.Send((resent) => {
					if (resent.exception != null)
					{
						Debug.Log("Failed to re-process request to " + request.url + " error:" + resent.exception);
						failed(www);
					}
					else
					{
						callback(www);
					}
				});
			}
			else
			{
				callback(www);
			}
		});
	}

    /// <summary>
    /// No retry here. callback runs on success and, after a log line, on failure too, when the
    /// request holds no response.
    /// </summary>
    protected IEnumerator SendPostRequestBytes(AbstractRequest request, ResponseCallback callback)
    {
        // The request must be non-null here. LoadServerSave checks for that before calling.
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        www.www.Send((sent) => {
            if (sent.exception != null)
            {
                Debug.Log("Failed to process request to " + request.url + " error:" + sent.exception);
                callback(www);
            }
            else
            {
                callback(www);
            }
        });
        yield break;
    }
          
    /// <summary>
    /// Uses the type's own Serialize and stores the text under the key as given, without the uid
    /// suffix. A null object only logs, and the previous prefs value stays.
    /// </summary>
    private void SaveToPrefs<T>(string key, T dataObject) where T:RequestDecoder<T>
    {
        if (dataObject == null)
        {
            Debug.LogError("dataObject is null!");
            return;
        }
        string dataObjectSerialized = dataObject.Serialize();
        
        PlayerPrefs.SetString(key, dataObjectSerialized);
    }

    public void InitSystem()
    {
        StartCoroutine(InitSystemCoroutine());
    }

    /// <summary>
    /// Each missing dependency logs and ends the coroutine without any callback, so the game is not
    /// told about the failure.
    /// </summary>
    private IEnumerator InitSystemCoroutine()
    {
        if (The.paymentService == null)
        {
            Debug.LogError("Payment Service = null");
            yield break;
        }

        if (playerWealth == null)
        {
            Debug.LogError("playerWealth = null");
            yield break;
        }

        if (PartnerSetup.CurrentPartnerConfig == null)
        {
            Debug.LogError("PartnerSetup.CurrentPartnerConfig = null");
            yield break;
        }

        if (callback == null)
        {
            Debug.LogError("callback = null");
            yield break;
        }

        // Polls once per frame until the payment service's timeout ends, currentAuth appears, or
        // Ready is set elsewhere.
        RealTimer authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
        while (!authTimeout.IsEnded() && currentAuth == null && Ready == false)
        {
            yield return null;
        }

        // A stored partner login takes priority. Auth is dropped, the service is replaced with
        // that partner's and a second wait with a fresh timeout runs.
        if (HasLogedInWithPartner())
        {
            currentAuth = null;
            Ready = false;
            SwitchPaymentSystem(GetAuthorizationInfo().GetPartnerKind());
            authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
            while (!authTimeout.IsEnded() && currentAuth == null && Ready == false)
            {
                Debug.Log("Wait " + authTimeout.GetCompletePercent() * 100 + "%");
                yield return null;
            }
        }

        // Read only now, after the payment service is final, because the prefs key includes the
        // client uid it supplies.
        saveState = ReadPrefs<SaveProgressState>("saveInfo", SaveProgressState.Deserialize);

        // Auth failure on a partner that needs auth sets Ready and reports OnConnectionFailed, and
        // no save comparison happens. Partners with AuthDisabled go on without auth.
        if (currentAuth == null && !PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            Debug.Log(Localization.Get("ServerAuthorizationFailed"));
            callback.OnConnectionFailed("Failed to authorize");
            Ready = true;

			StatisticCollector.Error(LogType.Warning, "FailedToAuthorize", string.Empty, false);
            
            yield break;
        }

        StatisticCollector.PlayerAuthorized(currentAuth, saveState, playerWealth.Get(WealthType.RUBIES), The.paymentService.GetPartnerName());

        // No save at all is treated as a first run: the service hook runs and the current wealth
        // is persisted right away.
        if (!Progress.HasSave())
        {
            The.paymentService.OnFirstRun();
            // The starting wealth is kept, so the next scene's service reads it back.
            SaveCurrentState();
        }

        //Process local save
        Progress localProgress = null;
        string localDescription = string.Empty;

        // A null local save and a broken one both clear localSaveHash, so the comparison below
        // treats either as having no local save.
        try
        {
            localProgress = Session.LoadSave(true);
            localDescription = Progress.LoadDescription(string.Empty);

            // Replaces the session progress with an empty one, so later code always has a Progress
            // to read.
            if (localProgress == null)
            {
                Logger.Log("SAVE: Clearing local save");
                saveState.localSaveHash = null;
                Session.Progress = new Progress();
            }
            else
            {
                Logger.Log("Session save already found");
            }
        }
        catch (InvalidSaveException e)
        {
            Debug.Log("Save is broken");
            Debug.LogError(e);
            Session.ShowMessageBox(Localization.Get(e.error));
            localSaveBroken = true;
            saveState.localSaveHash = null;
            //if local save is broken - do it as no save at all to obtain server backup
        }

        // Transaction reporting needs auth, so it only starts for partners that require it.
        if (!PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            StartCoroutine(ReportPaymentsCoroutine());
        }

        // Without auth there is no server save, so local progress is used as it is and the login
        // token copies giftAfter from it.
        if (PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            Debug.Log("try to load local save again");
            LoadLocalSave();

            LoginToken loginToken = new LoginToken();
            if (Session.Progress == null)
            {
                Session.Progress = new Progress();
            }

            // Keeps the gift timing stored in progress for the login data.
            loginToken.giftAfter = Session.Progress.giftAfter;

            LoginData = new LoginData(loginToken);

            callback.OnAuthorizationSuccessSaveReady();
            yield break;
        }

        // LoadDescription may return null; the description is then packed from the loaded
        // progress. It is used only for logs, statistics and the merge dialog.
        if (localDescription == null && localProgress != null)
        {
            localDescription = localProgress.GetPackedNiceDescription();
        }

        // Decision table, with L the local hash, K the last known server hash and R the server's
        // hash. L empty: fresh start or backup when R is absent, otherwise load the server save. R
        // is "overwrite", or L equals K and R differs: the server is newer. R absent, or L differs
        // from K while R equals K: upload local. R equals K: keep local. L and R both differ from
        // K: merge. Example: L="b", K="a", R="c" leads to the merge dialog.
        StartCoroutine(SendPostRequest(SaveInfoRequest(), (request) =>
        {
            try
            {
                SaveLogInfo remoteSaveInfo = WWWRequestEncoder.DecodeResponse(request, SaveLogInfo.Deserialize);

                string remoteSaveHash = remoteSaveInfo != null ? remoteSaveInfo.saveHash : null;
                
                Debug.LogWarning("SAVE: remoteSaveInfo (hash): " + remoteSaveInfo);
                Debug.LogWarning("SAVE: localSaveHash:" + saveState.localSaveHash);

                // Neither side has a save. A broken local save asks the game to restore from
                // backup; otherwise play starts from the empty progress.
                if (String.IsNullOrEmpty(saveState.localSaveHash) && remoteSaveInfo == null)
                {
                    if (localSaveBroken)
                    {
                        StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash,
                            localDescription, "local_save_broken");
                        Logger.Log("SAVE: Local save is broken and no remote save, lets try to load backup");
                        callback.OnLoadFromBackup();
                    }
                    else
                    {
                        Logger.Log("SAVE: No saves at all, start from scrach");

						StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "no_both_saves");

                        LoadLocalSave();
                        callback.OnAuthorizationSuccessSaveReady();
                    }
                    
                }
                else if (String.IsNullOrEmpty(saveState.localSaveHash) && remoteSaveInfo != null)
                {
                    Logger.Log("SAVE: No local save - try to load Server save");

					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "no_local_save");

                    LoadServerSave(remoteSaveInfo);
                }
                else if (remoteSaveInfo != null && (remoteSaveInfo.saveHash == "overwrite" || (!HasLocalProgress && HasRemoteProgress(remoteSaveInfo))))
                {
                    if (remoteSaveInfo.saveHash == "overwrite")
                    {
                        Logger.Log("SAVE: Server->Local (overwrite)");
                    }
                    else
                    {
                        Logger.Log("SAVE: Server->Local");

                        saveTransactions.LogTransactions();
                        // R is already in the save log, so the branch logs "server_bug", keeps
                        // local progress and finishes the startup here.
                        if (saveTransactions.HasHash(remoteSaveHash))
                        {
                            Logger.Log("SAVE: Server has old save - ignore it");
							StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "server_bug");

                            callback.OnAuthorizationSuccessSaveReady();
                            Ready = true;
                            return;
                        }
                    }

					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "has_remote_progress");

                    LoadServerSave(remoteSaveInfo);
                }
                else if (remoteSaveInfo == null || (saveState.remoteSaveHash != saveState.localSaveHash && remoteSaveInfo.saveHash == saveState.remoteSaveHash))
                {
                    //server save wasn't updated after local changes - just reuse it

                    Debug.Log("SAVE: Local->Server");
                    // Reloads the local save and saves it with flag true, the same pair of calls
                    // used when a failed server load falls back to local.
                    Session.LoadSave(true);
                    Session.Progress.SaveProgress(true);

					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "save_local_progress");

                    callback.OnAuthorizationSuccessSaveReady();
                    Ready = true;
                }
                else if (!HasRemoteProgress(remoteSaveInfo))
                {
                    Debug.Log("SAVE: Use Local save (no newer save on server)");
					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "no_changes");

                    LoadLocalSave();

                    callback.OnAuthorizationSuccessSaveReady();
                }
                else if (HasLocalProgress && HasRemoteProgress(remoteSaveInfo))
                {
					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "merge_dialog");
                    Debug.LogError("SAVE: Local save hash: " + saveState.localSaveHash + "(" + localDescription + ") Remote server hash: " + remoteSaveInfo.saveHash + " (" + remoteSaveInfo.description + ") last known server hash: " + saveState.remoteSaveHash);
                    StartCoroutine(ShowMergeDialog(localProgress, localDescription, remoteSaveInfo));
                }
                else
                {
					StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteSaveHash, localDescription, "unknown_case");
                    Logger.LogError("SAVE: Unknown case");
                }
            }
            catch (ErrorException e)
            {
                if (e.error == "NoSavesFound")
                {
                    Ready = true;
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, string.Empty, localDescription, "no_remote_save");
                    callback.OnAuthorizationSuccessSaveReady();
                }
                else
                {
                    Debug.LogError("SAVE: Error while checking current save info:" + e);
                    Ready = true;
                    callback.OnAuthorizationSuccessSaveReady();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("SAVE: Exception:" + e);
                Ready = true;
                throw;
            }

        }));
    }

    /// <summary>
    /// The whole server list goes to UpdateFriends, which syncs ourFriends and then calls
    /// OnFriendsReceived.
    /// </summary>
    public void StartFriendsRequest()
    {
        StartCoroutine(SendPostRequest(GetGetFriendsRequest(), request =>
        {
            try
            {
                GetFriendsResponse responseData = WWWRequestEncoder.DecodeResponse(request, GetFriendsResponse.Deserialize);
                if (responseData.friends != null)
                {
                    foreach (FriendInfo friendInfo in responseData.friends)
                    {
                        Debug.Log("Friend:" + friendInfo);
                    }
                }
                
                UpdateFriends(responseData.friends);
            }
            catch (Exception)
            {
                throw;
            }

        }));
    }

    /// <summary>
    /// The gift cooldown restarts when the request is started, not when the server answers.
    /// Example: an interval of 3600 puts giftAfter one hour past the current UTC time, stored in
    /// milliseconds.
    /// </summary>
    public void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType)
    {
        StartCoroutine(SendPostRequest(GetGiftRequest(friends, giftType), request =>
        {
            GiftResponse giftResponse = WWWRequestEncoder.DecodeResponse(request, GiftResponse.Deserialize);

            if (giftResponse.result == 0 && giftResponse.bonuses != null)
            {
                LoginData.bonuses.AddRange(giftResponse.bonuses);
                ShowGiftsAndBonusesPopup();
            }

        }));
        Debug.Log("AFTER GIFT SENT: " + RubySetup.GiftsInterval);
        // GetGiftRequest has no auth check, so WrapRequest throws before this line when
        // currentAuth is null.
        LoginData.giftTimer = new DateTimeTimer(RubySetup.GiftsInterval);
        Session.Progress.giftAfter = Notifications.TimeMillis(System.DateTime.UtcNow.AddSeconds(RubySetup.GiftsInterval));

    }

    /// <summary>
    /// The response goes to responseCallback even when it is null. An ErrorException only logs, and
    /// the callback is not called.
    /// </summary>
    public void GetFriendInfo(FriendInfo friend, Action<FriendInfoResponse> responseCallback)
    {
        Debug.Log("Requesting info response for friend: " + friend + " " + The.paymentService.GetPartnerName());
        StartCoroutine(SendPostRequest(GetGetFriendInfoRequest(friend.uid, The.paymentService.GetPartnerName()), request =>
        {
            try
            {
                FriendInfoResponse response = WWWRequestEncoder.DecodeResponse(request, FriendInfoResponse.Deserialize);
                if (response != null)
                {
                    if (response.livesAmount < RubySetup.MaxLives)
                    {
                    }

                    GotAtLeastOneFriendInfo = true;
                }


                // GotAtLeastOneFriendInfo is set by the first non-null response and is not reset
                // in this class.
                responseCallback(response);
            }
            catch (ErrorException e)
            {
                Debug.LogError("Failed to receive friend info: " + friend + " error:" + e);
            }


        }));
    }

    private AbstractRequest GetGetFriendInfoRequest(string uid, string source)
    {
        if (currentAuth == null)
        {
            return null;
        }

        GetFriendInfoRequest request = new GetFriendInfoRequest(uid, source);

        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// A completed bonus joins the queue and the popup chain. The page is then told "OK" whether or
    /// not the bonus was completed.
    /// </summary>
    public void ReportBonus(string bonusId)
    {
        StartCoroutine(SendPostRequest(GetBonusRequest(bonusId), www =>
		{
			BonusResponse bonusResponse = WWWRequestEncoder.DecodeResponse<BonusResponse>(www, BonusResponse.Deserialize);
			if (bonusResponse.completed)
			{
				LoginData.bonuses.Add(bonusResponse);
				ShowGiftsAndBonusesPopup();
			}
			// Runs after every decoded response, completed or not.
			ReportBonusResponse();
		}));
    }

    /// <summary>
    /// Carries GlobalSetup.NetworkProtocolVersion, as DuelAccept does.
    /// </summary>
    private AbstractRequest CreateDuelRequest(string friendUid)
    {
        if (currentAuth == null)
        {
            return null;
        }

        Debug.LogWarning("Sending request to id: " + friendUid);

        DuelRequest request = new DuelRequest(friendUid, GlobalSetup.NetworkProtocolVersion);

        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// The outcome is only logged; success here means the server accepted the duel, and nothing
    /// else changes.
    /// </summary>
    public void CreateDuel(string friendUid)
    {
        StartCoroutine(SendPostRequest(CreateDuelRequest(friendUid), request =>
        {
            DuelCreateResponse response = WWWRequestEncoder.DecodeResponse(request, DuelCreateResponse.Deserialize);
            if (response.success)
            {
                Debug.Log("Duel created with friend: " + friendUid);
            }
            else
            {
                Debug.LogWarning("Problem with Duel response" + request);
            }
        }));
    }

    private AbstractRequest GetDuelInvite()
    {
        if (currentAuth == null)
        {
            return null;
        }

        DuelGetInvite request = new DuelGetInvite();

        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// The action gets the decoded invite. An ErrorException logs and skips the action. This
    /// overload shares its name with the parameterless builder above.
    /// </summary>
    public void GetDuelInvite(Action<DuelInvite> action)
    {
        StartCoroutine(SendPostRequest(GetDuelInvite(), request =>
        {
            try
            {
                action(WWWRequestEncoder.DecodeResponse(request, DuelInvite.Deserialize));
            }
            catch (ErrorException e)
            {
                Debug.LogError("Failed to get duel invite, error:" + e);
            }

        }));
    }

    private AbstractRequest DuelAccept()
    {
        if (currentAuth == null)
        {
            return null;
        }

        DuelAccept request = new DuelAccept(GlobalSetup.NetworkProtocolVersion);

        WrapRequest(request);

        return request;
    }

    public void AcceptDuelRequest()
    {
        StartCoroutine(SendPostRequest(DuelAccept(), request =>
        {
            Debug.Log("Sent duel accept");
        }));
    }

    private AbstractRequest DuelStart()
    {
        if (currentAuth == null)
        {
            return null;
        }
        DuelStart request = new DuelStart();
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// The caller gets the raw WWWRequest and does its own decoding.
    /// </summary>
    public void DuelStartRequest(Action<WWWRequest> callback)
    {
        StartCoroutine(SendPostRequest(DuelStart(), callback));
    }

    private AbstractRequest DuelDeny()
    {
        if (currentAuth == null)
        {
            return null;
        }
        DuelDeny request = new DuelDeny();
        WrapRequest(request);
        return request;
    }

    public void DuelDenyRequest()
    {
        StartCoroutine(SendPostRequest(DuelDeny(), request =>
        {
            Debug.Log("Sent duel deny");
        }));
    }

    private AbstractRequest DuelFinish()
    {
        if (currentAuth == null)
        {
            return null;
        }
        DuelFinish request = new DuelFinish();
        WrapRequest(request);
        return request;
    }

    public void DuelFinishRequest()
    {
        StartCoroutine(SendPostRequest(DuelFinish(), request =>
        {
            Debug.Log("Sent duel finish");
        }));
    }

    private AbstractRequest DuelCancel()
    {
        if (currentAuth == null)
        {
            return null;
        }
        DuelCancel request = new DuelCancel();
        WrapRequest(request);
        return request;
    }

    public void DuelCancelRequest()
    {
        StartCoroutine(SendPostRequest(DuelCancel(), request =>
        {
            Debug.Log("Sent duel cancel");
        }));
    }

    /// <summary>
    /// Removes the bonus from LoginData only when ApplyBonusOnStartup reports that it was applied.
    /// </summary>
    private static void OnCollectBonusResponse(BonusResponse bonusResponse)
    {
        if (ApplyBonusOnStartup(bonusResponse))
        {
            The.IntegrationService.LoginData.bonuses.Remove(bonusResponse);
        }        
    }

    /// <summary>
    /// Does nothing before Ready. Each call shows at most one popup, in this order: head of the
    /// bonus queue, then a queued gift, then the mass-gift offer. Closing a popup runs
    /// recheckGiftsAndBonuses, which clears shownGiftPopup and calls this again, so queued items
    /// appear one after another.
    /// </summary>
    internal void ShowGiftsAndBonusesPopup(IngamePopup prevPopup = null)
    {
        if (!Ready)
        {
            return;
        }

        Action recheckGiftsAndBonuses = () =>
        {
            shownGiftPopup = false;
            ShowGiftsAndBonusesPopup();
        };

        // Only the first bonus is handled per call; the recheck after its popup closes moves on to
        // the next one.
        if (The.IntegrationService.LoginData.bonuses.Count > 0)
        {
	        BonusResponse bonus = The.IntegrationService.LoginData.bonuses[0];

			switch (bonus.bonusType)
			{
				// Removed from the queue as soon as the popup opens, not when it is closed.
				case BonusType.PER_DAY_CHAINED:
					shownGiftPopup = true;
		            GuiBase.ShowDailyPopup(bonus, () =>
		            {
			            OnCollectBonusResponse(bonus);
		                
					    recheckGiftsAndBonuses();
		            });
                    The.IntegrationService.LoginData.bonuses.Remove(bonus);


		            break;
	            case BonusType.PER_DAY:
		        case BonusType.ONE_TIME:
		        case BonusType.REFERRAL:
                case BonusType.VIP:
					switch (bonus.rewardType)
					{
						// Removed right away, so the recheck after the popup closes sees the next
						// bonus.
						case RewardType.RUBIES:
							shownGiftPopup = true;

							GuiBase.ShowBonusRubyPopup(bonus, recheckGiftsAndBonuses);
                            The.IntegrationService.LoginData.bonuses.Remove(bonus);
                            break;
						case RewardType.STARS:
							shownGiftPopup = true;
							OnCollectBonusResponse(bonus);
							break;
						case RewardType.GOLD:
							shownGiftPopup = true;
							OnCollectBonusResponse(bonus);
							break;

						case RewardType.LIFE:
							shownGiftPopup = true;
							GuiBase.ShowBonusLifePopup(bonus, recheckGiftsAndBonuses);

							OnCollectBonusResponse(bonus);
							break;
						case RewardType.ITEM:
							shownGiftPopup = true;
                            GuiBase.ShowBonusArtifactPopup(bonus, recheckGiftsAndBonuses);

                            OnCollectBonusResponse(bonus);
                            break;
					}

		            break;
	        }
        }
        else if (CurrentGifts.Count > 0)
        {
            var giftResponse = TakeGift();

            shownGiftPopup = true;
            GuiBase.ShowReceivedGiftPopup(giftResponse, recheckGiftsAndBonuses);
        }
        else if (LoginData.CanGiftsBeSentNow && !shownMassGiftRequest)
        {
            shownMassGiftRequest = true;

            shownGiftPopup = true;
			GuiBase.SendMassGift(recheckGiftsAndBonuses);
        }
    }


    /// <summary>
    /// First in, first out: the oldest gift goes to the payment service and is then removed. An
    /// empty queue returns null.
    /// </summary>
    private GiftResponse TakeGift()
    {
        if (CurrentGifts.Count > 0)
        {
            var giftResponse = CurrentGifts[0];
	        PaymentService.ProcessGift(giftResponse);
            CurrentGifts.RemoveAt(0);

			return giftResponse;
        }

        return null;
    }

    /// <summary>
    /// Application.ExternalEval runs the JavaScript in the hosting page; other platforms do not run
    /// it.
    /// </summary>
    public void ReportBonusResponse()
    {
        Application.ExternalEval("ReportBonusResponse(\"OK\");");
    }

    private AbstractRequest GetBonusRequest(string bonusId)
    {
        if (currentAuth == null)
        {
            return null;
        }
        BonusRequest request = new BonusRequest(bonusId);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Uids are sent in the same order as the friends list. There is no auth check, so WrapRequest
    /// throws when unauthorized.
    /// </summary>
    private AbstractRequest GetGiftRequest(List<FriendInfo> friends, GiftType giftType)
    {
        List<string> uids = new List<string>();

        foreach (FriendInfo friend in friends)
        {
            uids.Add(friend.uid);
        }

        GiftRequest request = new GiftRequest(uids, The.paymentService.GetPartnerName(), giftType);
        WrapRequest(request);
        return request;
    }

    private AbstractRequest GetGetFriendsRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }

        GetFriendsRequest request = new GetFriendsRequest();

        WrapRequest(request);

        return request;
    }

    

    internal void ResolveMergeDialogAsServer(SaveLogInfo remoteSaveInfo, Transform popup)
    {
        // LoadServerSave sets Ready and signals the callback once the server save has loaded.
        LoadServerSave(remoteSaveInfo);

        // The popup is destroyed at once, while the server save is still loading.
        if (popup != null)
            NGUITools.DestroyImmediate(popup.gameObject);
    }

    /// <summary>
    /// Reached from either dialog button and from the automatic choice in ShowMergeDialog; it
    /// signals the game right after UseLocalSave.
    /// </summary>
    private void ResolveMergeDialogAsLocal(SaveLogInfo remoteSaveInfo, Transform popup)
    {
        UseLocalSave(remoteSaveInfo);

        Ready = true;
        callback.OnAuthorizationSuccessSaveReady();

        if (popup != null)
            NGUITools.DestroyImmediate(popup.gameObject);
    }

    /// <summary>
    /// Keeps local progress but treats the server's current save as known.
    /// </summary>
    private void UseLocalSave(SaveLogInfo remoteSaveInfo)
    {
        // With the server hash stored as last known, HasRemoteProgress no longer sees this server
        // save as newer, and the next SaveProgressRequest names it as lastSaveHash.
        saveState.remoteSaveHash = remoteSaveInfo.saveHash;
        
        Session.LoadSave(false);
        Session.Progress.SaveProgress(true);

        Ready = true;
    }

    /// <summary>
    /// A null request only logs: Ready stays as it was and no callback fires. Otherwise the server
    /// save replaces the session progress, or, if it is empty or broken, the flow goes to the
    /// backup restore or to local progress.
    /// </summary>
    private void LoadServerSave(SaveLogInfo remoteSaveInfo)
    {
        AbstractRequest loadSaveRequest = LoadSaveRequest();
        if (loadSaveRequest == null)
        {
            Debug.Log("loadSaveRequest == null");
            return;
        }

        StartCoroutine(SendPostRequestBytes(loadSaveRequest, (responseData) =>
        {
            Debug.Log("SAVE: LoadServerSave: " + responseData.www.ResponseText());
            Debug.Log("SAVE: Serialized: " + JsonObject.Parse(responseData.www.ResponseText()));
            try
            {
                Progress serverProgress = Progress.LoadProgressFromBytes(remoteSaveInfo.saveHash, responseData.www.ResponseBytes());
                // Updated before the null check, so even an empty server save becomes the last
                // known hash.
                saveState.remoteSaveHash = remoteSaveInfo.saveHash;
                if (serverProgress != null)
                {
                    Session.Progress = serverProgress;
                    Logger.Log("SAVE: Server->Local");

                    serverProgress.SaveProgress(false);
                    callback.OnAuthorizationSuccessSaveReady();
                }
                else
                {
                    // An empty server save with a broken local save leaves the backup as the only
                    // source. Without one, local progress is deleted and play starts clean.
                    if (localSaveBroken)
                    {
                        callback.OnLoadFromBackup();
                    }
                    else
                    {
                        Logger.Log("SAVE: No Server and Local save");
                        Progress.DeleteLocalProgress();
                        callback.OnAuthorizationSuccessSaveReady();
                    }
                    
                }

                Ready = true;
            }
            catch (Exception e)
            {
                // Set first, so the fallback paths below run with the service already marked
                // ready.
                Ready = true;
                //если сейв битый - загружаем локальный даже с пустым хэшем!
                if (localSaveBroken)
                {
                    Debug.LogError("SAVE: Loading from backup. Exception while reading save from server:" + e);
                    callback.OnLoadFromBackup();
                }
                else
                {
                    Debug.LogError("SAVE: Loading local progress, since server progress is broken:" + e);
                    Session.LoadSave(false);
                    Session.Progress.SaveProgress(true);
                    callback.OnAuthorizationSuccessSaveReady();
                }
            }
            
        }));
    }

    /// <summary>
    /// True when the server hash differs from the last known one. Example: K="a", R="a" gives
    /// false; R="c" gives true.
    /// </summary>
    private bool HasRemoteProgress(SaveLogInfo remoteSaveInfo)
    {
        return remoteSaveInfo.saveHash != saveState.remoteSaveHash;
    }
    /// <summary>
    /// True when the local hash moved away from the last synced server hash, meaning local progress
    /// changed since the last sync.
    /// </summary>
    private bool HasLocalProgress
    {
        get { return saveState.localSaveHash != saveState.remoteSaveHash; }
    }


	/// <summary>
	/// 0 when there is no multiplayer state.
	/// </summary>
	public long QueueSize
	{
		get
		{
            return multiplayerState != null ? multiplayerState.queueSize : 0;
		}
	}

    /// <summary>
    /// Loads nothing itself. It only marks the service ready and relies on the Session.LoadSave
    /// call made earlier in InitSystemCoroutine.
    /// </summary>
    private void LoadLocalSave()
    {
        Ready = true;
    }

    private AbstractRequest LoadSaveRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }
        LoadSaveRequest request = new LoadSaveRequest();
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Any read, decrypt or decode failure ends as decoder(""), so each type's Deserialize decides
    /// what an empty input gives. Init treats a null result as nothing stored.
    /// </summary>
    private T ReadPrefs<T>(string key, Func<string, T> decoder)
    {
        string decryptedData;
        try
        {
			// Tries the uid-specific key first and then the bare key, which is the one SaveToPrefs
			// writes.
			string prefsKey = GetPrefsKeyFor(key);
			string rawValue = PlayerPrefs.GetString(prefsKey);
			if (string.IsNullOrEmpty(rawValue))
			{
				rawValue = PlayerPrefs.GetString(key, null);
			}

			Debug.Log("Prefs '" + key + "' value:" + rawValue);
            // AutoDecryptJson returning null counts as nothing stored.
            decryptedData = Encryption.AutoDecryptJson(rawValue);

            if (decryptedData == null)
            {
                return decoder("");
            }
        }
        catch (FormatException fe)
        {
            Debug.Log("Wrong Prefs format " + fe);
            return decoder("");
        }
        catch (Exception e)
        {
            Debug.Log("Unknown exception " + e);
            return decoder("");
        }

        // Decoding is kept apart from reading, so a decoder error is logged as a warning and still
        // falls back to the empty input.
        try
        {
            return decoder(decryptedData);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            return decoder("");
        }
    }

    /// <summary>
    /// Appends the client uid to the key; with no payment service the uid is empty and the bare key
    /// results. Example: "wealth" with uid "42" gives "wealth42".
    /// </summary>
    private static string GetPrefsKeyFor(string key)
    {
        return string.Format("{0}{1}", key, The.IntegrationService.GetClientUid());
    }

    /// <summary>
    /// Every ten seconds, when the queue is not empty and the network is reachable, the whole queue
    /// is sent as one batch. Failures leave it in place for the next round.
    /// </summary>
    private IEnumerator ReportPaymentsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(10);
			Debug.Log("Report transactions");

			if (transactionContainer == null)
			{
				Debug.LogError("transactionContainer is null!");
				continue;
			}

            if (transactionContainer.transactionQueue.Count == 0)
            {
                continue;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                continue;
            }

	        // A snapshot of the queue. Success removes only these entries, so transactions queued
	        // while the request is in flight stay queued.
	        List<AbstractRequest> transactionsCopy = new List<AbstractRequest>();

	        foreach (Transaction tx in transactionContainer.transactionQueue)
	        {
		        transactionsCopy.Add(tx);
	        }

	        
			Debug.Log("Reporting " + transactionsCopy.Count + " transactions...");

	        ReportTransactionsRequest request = GetReportTransactionsRequest(transactionsCopy);

			// The yield returns once the send has started, not when it has finished.
			yield return StartCoroutine(SendPostRequestArray(request, transactionsCopy, (wwwRequest) =>
	        {
				foreach (AbstractRequest item in transactionsCopy)
				{
					transactionContainer.transactionQueue.Remove((Transaction)item);
				}
				SaveCurrentState();
	        },
			(wwwRequest) =>
			{
				Debug.LogError("Request:" + wwwRequest + " error: [" + (wwwRequest != null ? wwwRequest.www.exception : null) + "]");
			}));
        }
    }

	private ReportTransactionsRequest GetReportTransactionsRequest(List<AbstractRequest> transactionsCopy)
    {
        if (currentAuth == null)
        {
            return null;
        }

        ReportTransactionsRequest request = new ReportTransactionsRequest(transactionsCopy);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Sends one transaction at once when the network is reachable. Failed or offline transactions
    /// join the persisted queue only when allowQueue is true. successCallback means transport
    /// success. value is signed (negative when consuming) and balance is the amount after the
    /// change.
    /// </summary>
    public void ReportConsume(WealthType resourceType, int value, int balance, TransactionType txType, Action successCallback = null, bool allowQueue = true)
    {
        Transaction transaction = new Transaction(resourceType, value, balance, txType);
        
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
			List<AbstractRequest> transactionsCopy = new List<AbstractRequest>() {transaction};

	        ReportTransactionsRequest request = GetReportTransactionsRequest(transactionsCopy);

	        StartCoroutine(SendPostRequestArray(request, transactionsCopy, (wwwRequest) =>
	        {
                if (successCallback != null)
                {
                    successCallback();
                }
            },
            (wwwRequest) =>
            {
                // Queued only after both send attempts have failed, and persisted at once so a
                // restart keeps it.
                if (allowQueue)
                {
                    transactionContainer.transactionQueue.Add(transaction);
                    The.IntegrationService.SaveCurrentState();
                }
            }));
        }
        else
        {
            if (allowQueue)
            {
                transactionContainer.transactionQueue.Add(transaction);
                The.IntegrationService.SaveCurrentState();
            }
        }
    }

    public bool Fits(WealthType resourceType, int value)
    {
        if (playerWealth.Fits(resourceType, value))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rejects zero and negative amounts. On success, in order: the progress ruby hook, the payment
    /// service with the new balance, statistics, a server report and a UI refresh. Example: 50
    /// rubies, consume 20 gives OnWealthChanged(RUBIES, 30, -20) and ReportConsume(RUBIES, -20,
    /// 30).
    /// </summary>
    public bool Consume(WealthType resourceType, int value, TransactionType txType)
    {
		if (value <= 0)
		{
			return false;
		}

        if (playerWealth == null)
        {
            Debug.LogWarning("Player walth is null, while consuming " + resourceType + ": " + value);
            return false;
        }

        // ServerSynchronizedWealth decides whether the amount can be taken; false leaves every
        // balance and listener untouched.
        if (playerWealth.Consume(resourceType, value, txType))
		{
            if (resourceType == WealthType.RUBIES && Session.Progress != null)
            {
                Session.Progress.OnRubiesConsumed(value);
            }
                
            The.paymentService.OnWealthChanged(resourceType, playerWealth.Get(resourceType), -value, txType, DateTime.UtcNow);
			StatisticCollector.ReportConsume(resourceType, -value, playerWealth.Get(resourceType), txType);
            ReportConsume(resourceType, -value, playerWealth.Get(resourceType), txType);
            OnRubiesChanged();
		    return true;
        }
        return false;
    }

    

    public DateTime LastHeartIncrease
    {
        get
        {
            return playerWealth.LastHeartIncrease;
        }
        set
        {
            playerWealth.LastHeartIncrease = value;
        }
    }
    
    

	public int Get(WealthType resourceType)
	{
		if (playerWealth == null)
		{
			Debug.LogWarning("playerWealth = null, while Getting " + resourceType);
			return 0;
		}
		return playerWealth.Get(resourceType);
	}

    /// <summary>
    /// Not reported to the server or the payment service; only listeners are refreshed.
    /// </summary>
    public void RemoveEnchant(WealthType itemType)
    {
        playerWealth.RemoveEnchant(itemType);
        OnRubiesChanged();
    }

    /// <summary>
    /// Sends a transaction with value 1, balance 1 and TransactionType.PurchaseLives for the given
    /// itemType.
    /// </summary>
    public void GiveEnchant(WealthType itemType)
    {
        playerWealth.GiveEnchant(itemType);
        ReportConsume(itemType, 1, 1, TransactionType.PurchaseLives);
        OnRubiesChanged();
    }

	public bool HasEnchant(WealthType itemType)
	{
		if (playerWealth == null)
		{
			Debug.LogWarning("playerWealth = null, while checking Enchant " + itemType);
			return false;
		}
		return playerWealth.HasEnchant(itemType);
	}

    /// <summary>
    /// Overwrites locally with no server report; only listeners are told. Lives are capped at
    /// RubySetup.MaxLives: with a cap of 5, Set(LIVES, 8) stores 5.
    /// </summary>
    public void Set(WealthType resourceType, int amount)
    {
        if (resourceType == WealthType.LIVES)
        {
            amount = Math.Min(amount, RubySetup.MaxLives);
        }

        // Premium is stored as an enchant, so any positive amount grants it and zero or less
        // removes it.
        if (resourceType == WealthType.PREMIUM_ACCOUNT)
        {
            if (amount > 0)
            {
                playerWealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
            }
            else
            {
                playerWealth.RemoveEnchant(WealthType.PREMIUM_ACCOUNT);
            }
        }
        else
        {
            playerWealth.Set(resourceType, amount);
        }
		OnRubiesChanged();
    }

    /// <summary>
    /// Local only, with no server report. The payment service gets the given updateTime, which
    /// Update sets to the timer's end time.
    /// </summary>
    public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime updateTime)
    {
        playerWealth.AddLocally(resourceType, amount, txType, updateTime);
        The.paymentService.OnWealthChanged(resourceType, playerWealth.Get(resourceType), amount, txType, updateTime);
        OnRubiesChanged();
    }

    /// <summary>
    /// Adds at the current UTC time and reports to statistics and the server, but unlike AddLocally
    /// it does not call OnWealthChanged on the payment service.
    /// </summary>
    public void Add(WealthType resourceType, int amount, TransactionType txType)
    {
        if (playerWealth == null)
        {
            Debug.LogWarning("Player walth is null!");
            return;
        }
        playerWealth.AddLocally(resourceType, amount, txType, DateTime.UtcNow);

        StatisticCollector.ReportConsume(resourceType, amount, playerWealth.Get(resourceType), txType);
        ReportConsume(resourceType, amount, playerWealth.Get(resourceType), txType);
        OnRubiesChanged();
    }

    public void SaveProgress(String saveText, String desc, string currentHash, bool overwrite = false, int format = GlobalSetup.CurrentSaveFormatVersion)
    {
        StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format));
    }

    //Check this to prevent second request to execute
    private bool FitToken(int localToken)
    {
        // A save whose captured token no longer equals globalToken has been replaced by a newer
        // top-level save, and its remaining steps are dropped.
        if (localToken == globalToken)
        {
            return true;
        }
        Debug.LogError("SAVE: save token " + localToken + " is old");
        return false;
    }

    /// <summary>
    /// Unlike the Send helpers, this waits for the response. The callback runs only when decoding
    /// succeeds; errors and "no saves" leave it uncalled.
    /// </summary>
    private IEnumerator GetServerInfo(Action<SaveLogInfo> callback)
    {
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(SaveInfoRequest());
        // This coroutine finishes only when WaitForResponse does.
        yield return StartCoroutine(www.www.WaitForResponse());

        if (www.www.exception != null)
        {
            Debug.Log("Error while processing request:" + www.www.exception + " request:" + www.www.InfoString());
        }
        else
        {
            try
            {
                SaveLogInfo saveLogInfo = WWWRequestEncoder.DecodeResponse(www, SaveLogInfo.Deserialize);
                callback(saveLogInfo);
            }
            catch (Exception)
            {
                Debug.Log("No saves");
            }
        }
    }

    /// <summary>
    /// Uploads a save. deep is 0 for a caller's save and 1 for the single retry after
    /// NewerSaveExists. The retry skips the timer wait and keeps the same token, so it is not
    /// treated as replaced. The save log records each attempt before the request is sent.
    /// </summary>
    private IEnumerator SaveProgressCoroutine(String saveText, String desc, string currentHash, bool overwrite, int format, int deep = 0)
    {
        if (currentAuth == null)
        {
            yield break;
        }

        // Example: save A holds the timer; save B started later waits until A's callback sets it
        // to null or the RealTimer of 300 ends.
        while (deep == 0 && saveTimer != null && !saveTimer.IsEnded())
        {
            yield return null;
        }
        saveTimer = new RealTimer(300);

        // Only a caller's save takes a new token, which makes callbacks of any earlier save stale.
        if (deep == 0)
        {
            globalToken++;
        }

        int localToken = globalToken;

        //double save protection 
        if (Encryption.IsDecrypted(saveText))
        {
            // Plain text is turned into Base64 of its UTF-8 bytes, so plain and already-encoded
            // input reach the server in the same form.
            saveText = Utils.ToBase64String(Utils.UTF8GetBytes(saveText));
        }

        // Before overwriting, the server's current hash is taken as the last known one, so the
        // upload names the server's present save as its predecessor.
        if (overwrite)
        {
            yield return StartCoroutine(GetServerInfo(
                (info) =>
                {
                    if (info != null && FitToken(localToken))
                    {
                        saveState.remoteSaveHash = info.saveHash;
                    }
                }));

            // A newer save started while the server info was fetched; this one stops and leaves
            // the timer to it.
            if (!FitToken(localToken))
            {
				StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "timout_on_get_server_hash");
                yield break;
            }

        }
        

        Debug.Log("SAVE: Start saving to server, currentHash:" + currentHash + " lastKnownRemoteSave:" + saveState.remoteSaveHash + " token " + localToken);

        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "start_saving");

        // Records the pair of hashes for this attempt; later HasHash checks can match a server
        // hash against it.
        SaveTransaction saveTransaction = new SaveTransaction()
        {
            LocalSaveHash = currentHash,
            RemoteSaveHash = saveState.remoteSaveHash,
            LocalDescription = desc,
        };

        saveTransactions.StartTransaction(saveTransaction);

        AbstractRequest saveProgressRequest = SaveProgressRequest(saveText, desc, currentHash, saveState.remoteSaveHash, format);

        StartCoroutine(SendPostRequest(saveProgressRequest, request =>
        {
            // A stale callback returns without clearing saveTimer, since the newer save now owns
            // it.
            if (!FitToken(localToken))
            {
				StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "timout_on_request");
                return;
            }


            try
            {
                SaveLogInfo saveLogInfo = WWWRequestEncoder.DecodeResponse(request, SaveLogInfo.Deserialize);
                // A null response means nothing was saved; the timer is still released so later
                // saves can go ahead.
                if (saveLogInfo != null)
                {
					StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, saveLogInfo.saveHash, desc, "saved");
                    
                    Debug.Log("SAVE: Saved to server hash: " + saveLogInfo.saveHash);
                    saveState.remoteSaveHash = saveLogInfo.saveHash;

                    SaveCurrentState();
                    saveTimer = null;
                }
                else
                {
					StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "empty", desc, "not_saved_null_response");

                    saveTimer = null;
                }

            }
            catch (ErrorException e)
            {
                // The server rejected the upload because its save differs from the lastSaveHash
                // that was sent.
                if (e.error == "NewerSaveExists")
                {
					StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "newer_save_exist");

                    Debug.Log("SAVE: Newer save exists");

                    // Only a caller's save tries again, which limits the retry to a single attempt
                    // per save.
                    if (deep == 0)
                    {
                        StartCoroutine(SendPostRequest(SaveInfoRequest(), (www) =>
                                                                          {
                                                                              if (!FitToken(localToken))
                                                                              {
                                                                                  return;
                                                                              }

                                                                              SaveLogInfo newerSaveLogInfo = WWWRequestEncoder.DecodeResponse(www, SaveLogInfo.Deserialize);
                                                                              Debug.Log("SAVE: Remote save info:" + newerSaveLogInfo.saveHash + " but expected " + saveState.remoteSaveHash + " TODO:offer to choose between local/remote");
                                                                              // Adopts the server hash and uploads again only if
                                                                              // it is already in the save log. An unknown hash
                                                                              // releases the timer and gives up.
                                                                              if (saveTransactions.HasHash(newerSaveLogInfo.saveHash))
                                                                              {
                                                                                  saveState.remoteSaveHash = newerSaveLogInfo.saveHash;
                                                                                  Debug.Log("SAVE: Remembered save hash! " + newerSaveLogInfo.saveHash + ". Restart saving process.");
                                                                                  
													StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "remember_server_hash");
                                                                                  StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format, deep + 1));
                                                                              }
                                                                              else
                                                                              {
                                                                                  saveTimer = null;
													StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "cannot_remember");

                                                                                  Debug.Log("SAVE: nothing we can do.");
                                                                              }
                                                                          }));
                    }
                    else
                    {
                        saveTimer = null;
                    }
                }
                else
                {
					StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", e.ToString(), "unknown_error");

                    Debug.Log("SAVE: Error: " + e);
                    saveTimer = null;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("SAVE: " + e);
				StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", e.ToString(), "fatal_error");

                saveTimer = null;
            }
        }));
    }

    /// <summary>
    /// lastSaveHash names the server save this upload replaces; the server compares it when
    /// answering NewerSaveExists.
    /// </summary>
    private AbstractRequest SaveProgressRequest(string aData, string aDesc, string currentHash, string lastSaveHash, int format)
    {
        if (currentAuth == null)
        {
            return null;
        }
        SaveProgressRequest request = new SaveProgressRequest();
        request.data = aData;
        request.desc = aDesc;
        request.currentSaveHash = currentHash;
        request.lastSaveHash = lastSaveHash;
        request.format = format;

        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Used by the startup comparison, by GetServerInfo and by the NewerSaveExists retry path.
    /// </summary>
    public AbstractRequest SaveInfoRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }
        SaveInfoRequest request = new SaveInfoRequest();

        WrapRequest(request);

        return request;
    }

    public GetWealthRequest GetWealthRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }

        GetWealthRequest request = new GetWealthRequest();
        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// Besides building the request, it replaces myInfo with the given name and photo and the
    /// client uid; gender, age and lang are not kept locally.
    /// </summary>
    public SyncMyInfoRequest SyncMyInfoRequest(String name, String photo, String gender, Int32 age, String lang)
    {
        if (currentAuth == null)
        {
            return null;
        }

        myInfo = new FriendInfo();

        myInfo.name = name;
        myInfo.photo = photo;
        myInfo.uid = GetClientUid();

        SyncMyInfoRequest request = new SyncMyInfoRequest(name, photo, gender, age, lang);

        WrapRequest(request);

        return request;
    }

    public IsFriendsRegisteredRequest IsFriendsRegisteredRequest(List<String> uids)
    {
        if (currentAuth == null)
        {
            return null;
        }

        IsFriendsRegisteredRequest request = new IsFriendsRegisteredRequest(uids);

        WrapRequest(request);

        return request;
    }

    public IsFriendsOnlineRequest IsFriendsOnlineRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }

        IsFriendsOnlineRequest request = new IsFriendsOnlineRequest();

        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// Edits the nick on the existing player info in place, or wraps it in a new
    /// PlayerInfoResponse.
    /// </summary>
    public void SetPlayerInfo(PrefsString playerName)
    {
        if (myPlayerInfo != null)
        {
            myPlayerInfo.nick = playerName;
            SetPlayerInfo(myPlayerInfo);
        }
        else
        {
            SetPlayerInfo(new PlayerInfoResponse() { nick = playerName });
        }
    }
    /// <summary>
    /// Stores the instance only when it is a different reference.
    /// </summary>
    public void SetPlayerInfo(PlayerInfoResponse response)
    {
        if (myPlayerInfo == response)
        {
            return;
        }
        myPlayerInfo = response;
    }

    /// <summary>
    /// Builds myInfo once, from the friend entry for our own uid or else from the payment service's
    /// client name. Gaps are filled from myPlayerInfo if it is already loaded; otherwise a fetch
    /// starts, and its result is not merged into this myInfo here. Returns null when there is no
    /// payment service and no myInfo yet.
    /// </summary>
    public FriendInfo GetMyInfo()
    {
        if (PaymentServiceExists())
        {
            if (myInfo == null)
            {
                string uid = GetClientUid();
                if (FriendExists(uid))
                {
                    myInfo = GetFriendInfo(uid);
                }
                else
                {
                    myInfo = new FriendInfo();

                    myInfo.name = The.paymentService.GetClientName();
                    myInfo.photo = string.Empty;
                    myInfo.uid = uid;
                }
                // The player info request runs in the background; its result goes to
                // SetPlayerInfo, not into myInfo.
                if (myPlayerInfo == null)
                {
                    RequestPlayerInfo();
                }
                else
                {
                    if (string.IsNullOrEmpty(myInfo.photo))
                    {
                        myInfo.photo = myPlayerInfo.photo;
                    }
                    if (string.IsNullOrEmpty(myInfo.name))
                    {
                        myInfo.name = myPlayerInfo.nick;
                    }
                    if (myInfo.friendInfoResponse == null)
                    {
                        myInfo.friendInfoResponse = new FriendInfoResponse();
                    }
                    if (myInfo.friendInfoResponse.rating == 0)
                    {
                        myInfo.friendInfoResponse.rating = (int)myPlayerInfo.rating;
                    }
                    if (string.IsNullOrEmpty(myInfo.friendInfoResponse.name))
                    {
                        myInfo.friendInfoResponse.name = myInfo.name;
                    }
                }
            
                // Only an empty string becomes "Player"; a null name stays null.
                if (myInfo.name == string.Empty)
                {
                    myInfo.name = "Player";
                }

            }
        }
        return myInfo;
    }

    public LevelDoneRequest GetLevelDoneRequest(int level, Campaign campaign, bool win, int scores)
    {
        if (currentAuth == null)
        {
            return null;
        }
        LevelDoneRequest request = new LevelDoneRequest(level, campaign, win, scores);
        WrapRequest(request);
        return request;
    }

    public DuelGetInvite DuelGetInvite()
    {
        if (currentAuth == null)
        {
            return null;
        }
        DuelGetInvite request = new DuelGetInvite();
        WrapRequest(request);
        return request;
    }

    public PingRequest GetPingRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }

        PingRequest request = new PingRequest();
        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// Pings about every 21 seconds (1 plus 20). Replies feed the bonus and gift queues, set the
    /// statistics level and run server commands. ServerOverloaded turns on light mode for a Timer
    /// of 600, stretching the pause to 120 seconds. When that timer ends, light mode is cleared and
    /// the normal pause comes back.
    /// </summary>
    private IEnumerator PingCoroutine()
    {
        Timer lightModetimer = null;

        while (true)
        {
            yield return new WaitForSeconds(1);

            PingRequest request = GetPingRequest();

            yield return StartCoroutine(SendPostRequest(request, (request1) =>
	        {
		        try
		        {
			        // An empty reply carries nothing and is skipped before decoding.
			        if (string.IsNullOrEmpty(request1.www.ResponseText()))
			        {
				        return;
			        }
			        PingResponse p = WWWRequestEncoder.DecodeResponse<PingResponse>(request1, PingResponse.Deserialize);

			        if (p != null)
			        {
				        if (p.bonuses != null)
				        {
					        if (p.bonuses.Count > 0)
					        {
						        LoginData.bonuses.AddRange(p.bonuses);
						        ShowGiftsAndBonusesPopup();
					        }
				        }
						// An sl of 0 leaves the current level unchanged; level 10 also turns on
						// logging of every request.
						if (p.sl != 0)
						{
							GlobalSetup.LevelOfStatistic = p.sl;
							if (p.sl == 10)
							{
								Request.LogAllRequests = true;
								Request.VerboseLogging = true;
							}
						}

				        if (p.gifts != null)
				        {
					        if (p.gifts.Count > 0)
					        {
						        AddGifts(p.gifts);
					        }
				        }

				        if (p.command != null)
				        {
					        p.command.DoCommand();
				        }

			        }
		        }
		        catch (ErrorException e)
		        {
			        // Only this server error turns on light mode; other ErrorExceptions are
			        // dropped without logging.
			        if (e.error == "ServerOverloaded")
			        {
				        Debug.Log("LightMode active");
				        lightMode = true;
                        lightModetimer = new Timer(600);
			        }
		        }
		        catch (Exception e)
		        {
			        Debug.LogError(e);
		        }
	        }));
            // The request above is not awaited, so this check sees lightMode as left by whichever
            // replies have arrived by now.
            if (lightMode)
            {
                if (lightModetimer != null && lightModetimer.IsEnded())
                {
                    Debug.Log("LightMode inactive");
                    lightMode = false;
                    yield return new WaitForSeconds(20);
                }
                else
                {
                    yield return new WaitForSeconds(120);
                }
            }
            else
            {
                yield return new WaitForSeconds(20);
            }
        }
    }

    /// <summary>
    /// Creates the queue on first use, appends in arrival order and tries to show the next popup.
    /// </summary>
    internal void AddGifts(List<GiftResponse> gifts)
    {
        if (currentGifts == null)
        {
            currentGifts = new List<GiftResponse>();
        }

        currentGifts.AddRange(gifts);

        ShowGiftsAndBonusesPopup();
    }

    public void ReportCampaignCompleted(Campaign campaign)
    {
        The.paymentService.ReportCampaignCompleted(campaign);
    }

    /// <summary>
    /// The share message is optional; it is empty when data is null.
    /// </summary>
    public ShareLevelRequest ShareLevelRequest(int level, string source, ShareObject data = null)
    {
        if (currentAuth == null)
        {
            return null;
        }

        string message = string.Empty;
        if (data != null)
        {
            message = data.message;
        }
        ShareLevelRequest request = new ShareLevelRequest(level, source, message);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Unlike ShareLevelRequest, data must be non-null here.
    /// </summary>
    public ShareUnlockRequest ShareUnlockRequest(string source, ShareObject data)
    {
        if (currentAuth == null)
        {
            return null;
        }
        ShareUnlockRequest request = new ShareUnlockRequest(source, data.message);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Decode errors are raised inside the send callback, and the callback is then not called.
    /// </summary>
    public void ChangeUid(string uid, string data, Action<ChangeUidResponse> callback)
    {
        StartCoroutine(SendPostRequest(ChangeUidRequest(uid, data), www =>
        {
            callback(WWWRequestEncoder.DecodeResponse(www, ChangeUidResponse.Deserialize));
        }));
    }

    /// <summary>
    /// The response is ignored; the request is sent only when currentAuth is set.
    /// </summary>
    public void ReportRefererRequest(string uid)
    {
        StartCoroutine(SendPostRequest(ReportReferer(uid), request =>
        {
            
        }));
    }

    public ChangeUidRequest ChangeUidRequest(string uid, string data)
    {
        if (currentAuth == null)
        {
            return null;
        }
        ChangeUidRequest request = new ChangeUidRequest(uid, data);
        WrapRequest(request);
        Debug.Log("Uid: " + uid + ", data: " + data);
        return request;
    }

    public ReferralRequest ReportReferer(string uid)
    {
        if (currentAuth == null)
        {
            return null;
        }
        ReferralRequest request = new ReferralRequest(uid);
        WrapRequest(request);
        return request;   
    }

    public SyncFriendsRequest SyncFriendsRequest(List<SyncFriend> friends)
    {
        if (currentAuth == null)
        {
            return null;
        }

        SyncFriendsRequest request = new SyncFriendsRequest(friends);
        
        WrapRequest(request);

        return request;
    }

	public void CheckRate()
	{
        if (ShowRatePopup())
        {
            if (The.Level != null)
            {
                PlayerPrefs.SetInt("ratelevel", PlayerPrefs.GetInt("ratelevel", 0) + 1);
                if (PlayerPrefs.GetInt("ratelevel") > 4)
                {
                    PlayerPrefs.SetInt("ratelevel", 0);
                    if (PlayerPrefs.GetInt("rated", 0) == 0) //Was not rated yet or does not want
                    {
                        GuiBase.RatePopup(Localization.Get("RateGameSuggestion"), Localization.Get("RateYes"), Localization.Get("RateNo"), Localization.Get("RateLater"), () =>
                        {
                            Debug.Log("Rated!" + The.Config.BundleID);
                            try
                            {
                                Application.OpenURL("market://details?id=" + The.Config.BundleID);
                            }
                            catch
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=" + The.Config.BundleID);
                            }
                        PlayerPrefs.SetInt("rated", 1);
                    }, () =>
                    {
                        Debug.Log("Don't want to rate!");
                        PlayerPrefs.SetInt("rated", 1);
                    }, null);
                    }
                }
            }
            else
            {
                Debug.Log("Wrong level for rate:" + The.Level.Index);
            }
        }
    }

    /// <summary>
    /// Counting is done by the transaction container.
    /// </summary>
    public int GetUnreportedTransactionsCount()
    {
        return transactionContainer.GetUnreportedTransactionsCount();
    }

    /// <summary>
    /// Only takes the rubies; the caller credits whatever they were converted into.
    /// </summary>
    public bool ConvertRubies(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.ConvertRubies))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The ruby cost comes from GoldExchangeRatesDict; an unknown pack returns false and takes
    /// nothing. The gold is not credited here.
    /// </summary>
    public bool ConvertRubiesToGold(GoldPack goldKey)
    {
		GoldPackConfig goldPackConfig;
		if (RubySetup.GoldExchangeRatesDict.TryGetValue(goldKey, out goldPackConfig))
		{
			if (Consume(WealthType.RUBIES, goldPackConfig.Ruby, TransactionType.ConvertRubiesWithBonus))
			{
				return true;
			}
		}

        return false;
    }
    
    /// <summary>
    /// Uses the table value for starKey as the ruby cost; the stars are credited elsewhere.
    /// </summary>
    public bool ConvertRubiestoStarsWithBonus(int starKey)
    {
        int starCount;

        if (RubySetup.StarsExchangeRatesDict.TryGetValue(starKey, out starCount))
        {
            if (Consume(WealthType.RUBIES, starCount, TransactionType.PurchaseStars))
            {
                return true;
            }
        }

        return false;
    }

    public bool ConvertRubiesToStars(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseStars))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Empty without a payment service. The same value suffixes the prefs keys and fills
    /// myInfo.uid.
    /// </summary>
    public string GetClientUid()
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment service = NULL while getting client Uid");
            return string.Empty;
        }

        return The.paymentService.GetClientId();
    }

    /// <summary>
    /// A missing nick becomes "Player" before the info is stored and passed to the optional
    /// callback.
    /// </summary>
    public void RequestPlayerInfo(Action<PlayerInfoResponse> responseCallback = null)
    {
        StartCoroutine(SendPostRequest(GetPlayerInfoRequest(), www =>
        {
            PlayerInfoResponse playerInfoResponse = WWWRequestEncoder.DecodeResponse(www, PlayerInfoResponse.Deserialize);
            if (String.IsNullOrEmpty(playerInfoResponse.nick))
            {
                playerInfoResponse.nick = "Player";
            }
            SetPlayerInfo(playerInfoResponse);
            if (responseCallback != null)
            {
                responseCallback(playerInfoResponse);
            }
        }));
    }

    private AbstractRequest GetPlayerInfoRequest()
    {
        if (currentAuth == null)
        {
            return null;
        }

        PlayerInfoRequest request = new PlayerInfoRequest();

        WrapRequest(request);

        return request;
    }

    /// <summary>
    /// Rounds up, so part of a ruby costs a whole one. Example: ratio 10, cost 25 gives 2.5,
    /// rounded to 3.
    /// </summary>
    public static int GetGoldCostInRubies(int upgradeCost)
    {
        return (int)Mathf.Ceil(upgradeCost * 1f / RubySetup.RubiesToGoldRatio);
    }

    /// <summary>
    /// Plain messages are prefixed as "name: text" with our own name; other message types are sent
    /// as they are.
    /// </summary>
    public void SendChat(string text, MsgType type, Action<List<ChatMsg>> action, string roomName)
    {

        String message;
        if (type == MsgType.Msg)
        {
            message = The.IntegrationService.GetMyInfo().name + ": " + text;
        }
        else
        {
            message = text;
        }

        StartChat(message, type ,action, roomName);
    }

    /// <summary>
    /// Moves lastChatPos to the id of the last message returned; the action gets the list even when
    /// it is empty.
    /// </summary>
    public void StartChat(string msg, MsgType type, Action<List<ChatMsg>> action, string roomName)
    {

        StartCoroutine(SendPostRequest(GetSendMessageRequest(lastChatPos, msg, roomName, type), (www) =>
                                                                                 {
                                                                                     List<ChatMsg> chatMsg = WWWRequestEncoder.DecodeResponseArray<ChatMsg>(www, ChatMsg.DeserializeJson);
                                                                                     if (chatMsg.Count > 0)
                                                                                     {
                                                                                         ChatMsg last = chatMsg[chatMsg.Count - 1];
                                                                                         lastChatPos = last.id;
                                                                                     }
                                                                                     action(chatMsg);
                                                                                 }));

    }
    /// <summary>
    /// In light mode it returns at once and the action is not called.
    /// </summary>
    public void GetChat(Action<List<ChatMsg>> action)
    {
        if (lightMode)
        {
            return;
        }
        StartCoroutine(SendPostRequest(GetChatRequest(lastChatPos, Localization.language), (www) =>
        {
        
            List<ChatMsg> chatMsg = WWWRequestEncoder.DecodeResponseArray<ChatMsg>(www, ChatMsg.DeserializeJson);
            if (chatMsg.Count > 0)
            {
                ChatMsg last = chatMsg[chatMsg.Count - 1];
                lastChatPos = last.id;    
            }
            action(chatMsg);
        }
        ));
    }

    private AbstractRequest GetChatRequest(int lastPos, string room)
    {
        if (currentAuth == null)
        {
            return null;
        }

        AbstractRequest request = new GetChatRequest(lastPos, room);
        WrapRequest(request);

        return request;
    }

    private AbstractRequest GetSendMessageRequest(int pos, string msg, string roomName, MsgType type)
    {
        if (currentAuth == null)
        {
            return null;
        }

        AbstractRequest request = new SendMessageRequest(pos, msg, roomName, type);
        WrapRequest(request);

        return request;
    }


    public void ReceiveResult(String receiveResult)
    {
        Debug.Log("ReceiveResult");
        Debug.Log(receiveResult);
    }

    /// <summary>
    /// Runs every frame. For an ended LIVES timer it adds one life, stamped with the timer's end
    /// time, and then calls the service's IncomeTimerEnded; the entry itself stays in incomeMap.
    /// All local notifications are removed every frame.
    /// </summary>
    void Update()
    {
        List<WealthType> remove = new List<WealthType>();
        // Works on a copy, so AddLocally and its listeners can change incomeMap without breaking
        // the loop.
        List<KeyValuePair<WealthType, DateTimeTimer>> incomeTimers = new List<KeyValuePair<WealthType, DateTimeTimer>>(incomeMap);
        foreach (KeyValuePair<WealthType, DateTimeTimer> pair in incomeTimers)
        {
            // Timers for resources other than LIVES are kept but not acted on here.
            if (pair.Key == WealthType.LIVES && pair.Value.IsEnded())
            {
                remove.Add(pair.Key);
                AddLocally(pair.Key, 1, TransactionType.LifeIncomeByTimer, pair.Value.endTime);
            }
        }

        // Called after the loop over the copy, once for each resource that had an ended timer this
        // frame.
        foreach (WealthType wealthType in remove)
        {
            The.paymentService.IncomeTimerEnded(wealthType);
        }
        // Runs every frame, whether or not a timer ended.
        Notifications.RemoveAllLocalNotifications();
    }

    /// <summary>
    /// Returns what DateTimeTimer.Left reports, or 0 when no timer is set.
    /// </summary>
    public float GetNextWealthUpdateDelay(WealthType type)
    {
        DateTimeTimer timer;
        if (incomeMap.TryGetValue(type, out timer))
        {
            return timer.Left();
        }
        return 0;
    }

    /// <summary>
    /// Uses integer division. Example: ratio 3 and 10 rubies give 3 lives, and the remaining ruby
    /// buys nothing.
    /// </summary>
    public bool ConvertRubiesToLives(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseLives))
        {
            AddLocally(WealthType.LIVES, rubyCount / RubySetup.LifeToRubyRatio, TransactionType.PurchaseLives, DateTime.UtcNow);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces any existing timer for the resource.
    /// </summary>
    public void SetSecondsTilNextIncome(WealthType resourceType, long secondsTillNext)
    {
        Debug.Log("Setting Seconds till next:" + secondsTillNext + " res:" + resourceType);

        incomeMap[resourceType] = new DateTimeTimer(secondsTillNext);
    }

    public void RemoveNextIncome(WealthType wealthType)
    {
        incomeMap.Remove(wealthType);
    }

    /// <summary>
    /// Premium accounts pass IsLivesOk without lives, so no life is returned to them.
    /// </summary>
    public void ReturnLife()
    {
        if (!IsPremiumAccount())
        {
            Add(WealthType.LIVES, 1, TransactionType.ReturnLife);
        }
    }


    /// <summary>
    /// These IntegrationCallback methods are called by the payment service and forwarded to the
    /// game's callback, which must already be set.
    /// </summary>
    public void OnLoginFailed(string message)
    {
        callback.OnLoginFailed(message);
    }

    public void OnConnectionFailed(string errorMessage)
    {
        callback.OnConnectionFailed(errorMessage);
    }

    /// <summary>
    /// Not forwarded. It restarts the ping loop; coroutines can only be stopped by name when they
    /// were started by name, hence the string form.
    /// </summary>
    public void OnAuthorizationSuccessSaveReady()
    {
        StopCoroutine("PingCoroutine");
        StartCoroutine("PingCoroutine");
    }

    private static bool ApplyBonusOnStartup(BonusResponse bonus)
    {
        return false;
    }

    /// <summary>
    /// Listeners are refreshed every time; the game callback only when it is set.
    /// </summary>
    public void OnRubiesChanged()
    {
		GuiBase.UpdateResourceListeners();

        if (callback != null)
        {
            callback.OnRubiesChanged();
        }
    }

    public void OnLoadFromBackup()
    {
        callback.OnLoadFromBackup();
    }

    public void OnFriendsReceived()
    {
        callback.OnFriendsReceived();
    }

	public void OnPaymentSystemInit()
	{
		callback.OnPaymentSystemInit();
	}

    /// <summary>
    /// Returns a new list, so callers can change it without touching ourFriends.
    /// </summary>
    public List<FriendInfo> GetFriends()
    {
        if (ourFriends == null)
        {
            return new List<FriendInfo>();
        }
        return new List<FriendInfo>(ourFriends.Values);
    }

    public int GetFriendsCount()
    {
        if (ourFriends != null)
        {
            return ourFriends.Count;
        }
        return 0;
    }

    public bool FriendExists(string friendUid)
    {
        if (ourFriends != null && ourFriends.ContainsKey(friendUid))
        {
            return true;
        }

        return false;
    }

    public FriendInfo GetFriendInfo(string friendUid)
    {
        if (FriendExists(friendUid))
        {
            return ourFriends[friendUid];
        }

        return null;
    }

    /// <summary>
    /// Keeps ourFriends in step with the list. Uids missing from it are removed, new ones are
    /// added, and existing entries keep their old objects. Example: {a, b} with [b, c] removes a,
    /// keeps the stored b and adds c.
    /// </summary>
    public void UpdateFriends(List<FriendInfo> friends)
    {
        if (ourFriends == null)
        {
            ourFriends = new DictionaryFixed<string, FriendInfo>();
        }

        List<FriendInfo> shouldBeRemoved = new List<FriendInfo>();

        // A null list (no friends key in the response) removes no one.
        if (friends != null)
        {
            // Removal is collected first and applied after the loop, so the dictionary is not
            // changed while it is being enumerated.
            foreach (KeyValuePair<string, FriendInfo> pair in ourFriends)
            {
                bool isStillFriend = false;
                foreach (FriendInfo friendInfo in friends)
                {
                    if (friendInfo.uid == pair.Key)
                    {
                        isStillFriend = true;
                        break;
                    }
                }
                if (!isStillFriend)
                {
                    shouldBeRemoved.Add(pair.Value);
                }
            }
        }

        foreach (FriendInfo friendInfo in shouldBeRemoved)
        {
            Debug.LogWarning("Removing friend:" + friendInfo.name);
            ourFriends.Remove(friendInfo.uid);
        }

        // Adding only checks whether the uid is present, so a duplicate uid in the list is added
        // once.
        if (friends != null)
        {
            Debug.LogWarning("Adding new friends:" + friends.Count);
            foreach (FriendInfo friendInfo in friends)
            {
                if (!FriendExists(friendInfo.uid))
                {
                    ourFriends.Add(friendInfo.uid, friendInfo);
                }
            }
        }
		else
		{
			Debug.LogWarning("No new friends found, NRE");
		}

        OnFriendsReceived();
    }

	/// <summary>
	/// Converts the sync entries, copying uid, name, last name and photo, and syncs ourFriends
	/// through UpdateFriends.
	/// </summary>
	public void UpdateFriendsSyncFriend(List<SyncFriend> syncFriends)
	{
		List<FriendInfo> friends = new List<FriendInfo>();

		foreach (SyncFriend friend in syncFriends)
		{
			friends.Add(new FriendInfo(){uid = friend.uid, name = friend.name, lastName = friend.lastName, photo = friend.photo});
		}

		UpdateFriends(friends);
	}

    /// <summary>
    /// Only sets online to true for the returned uids; friends not in the list keep their previous
    /// flag.
    /// </summary>
    public void UpdateFriendsOnlineStatus()
    {
        StartCoroutine(SendPostRequest(IsFriendsOnlineRequest(), www =>
        {
            IsFriendsRegisteredResponse response = WWWRequestEncoder.DecodeResponse(www, IsFriendsRegisteredResponse.Deserialize);
            foreach (string uid in response.uids)
            {
                if (FriendExists(uid))
                {
                    FriendInfo friend = GetFriendInfo(uid);
                    friend.online = true;
                }
            }
        }));
    }

    public void InviteFriends()
    {
        The.paymentService.InviteFriends();
    }

    private AbstractRequest GetInventoryGiveRequest(string itemName, DateTime? duration)
    {
        if (currentAuth == null)
        {
            return null;
        }

        var request = new InventoryGiveRequest(itemName, duration);

        WrapRequest(request);

        return request;
    }

	/// <summary>
	/// Entry point for startup. It may pick a lobby server first and then calls Init.
	/// </summary>
	public void StartSystem(IntegrationCallback aCallback)
	{
		StartCoroutine(StartSystemCoroutine(aCallback));
	}

	public IEnumerator StartSystemCoroutine(IntegrationCallback aCallback)
	{
		if (PartnerSetup.CurrentPartnerConfig.AuthDisabled)
		{
			The.IntegrationService.Init(aCallback);
			yield break;
		}


		// Every early exit still calls Init, so startup goes on with the address already in
		// GlobalSetup.
		if (string.IsNullOrEmpty(GlobalSetup.LobbyServersUrl))
		{
			The.IntegrationService.Init(aCallback);
			yield break;
		}

        // A random query value makes each URL distinct, so a cached copy of the list is not
        // reused.
        string url = GlobalSetup.LobbyServersUrl + "?" + UnityEngine.Random.Range(int.MinValue, int.MaxValue);

        
		var lobbies = new WWW(url);
		yield return lobbies;

		if (!string.IsNullOrEmpty(lobbies.error))
		{
			The.IntegrationService.Init(aCallback);
			yield break;
		}
        
		if (!PartnerSetup.CurrentPartnerConfig.AuthDisabled)
		{
			LobbyServerList responseObject = LobbyServerList.Deserialize(lobbies.text);

			if (responseObject != null)
			{
				List<HostInfo> hostInfos = responseObject.s;
				if (hostInfos.Count > 0)
				{
					// The device id hash picks the host, so the same device gets the same lobby
					// while the list is unchanged. Example: 3 hosts, hash -7, Abs gives 7, 7 % 3 =
					// 1, the second host.
					GlobalSetup.LobbyServerAddress = hostInfos[Mathf.Abs(Encryption.HashInt(GlobalSetup.DeviceID)) % hostInfos.Count].url + "/rest/";
				}
				
				// Payments go to the chosen lobby address; with an empty host list this copies the
				// address already set.
				GlobalSetup.LobbyServerAddressPayments = GlobalSetup.LobbyServerAddress;
				Debug.LogWarning("Choosed lobby:" + GlobalSetup.LobbyServerAddress);
			}
			else
			{
				Debug.LogError("Failed to fetch list of lobbies at " + GlobalSetup.LobbyServersUrl);
			}
		}

		The.IntegrationService.Init(aCallback);


	}

    public void ShareLevelUp(int level)
    {
        The.paymentService.CallStreamPublish(ShareFunctions.GetShareObjectLevelUp(level), false);
    }

    public void ShareBonus(BonusResponse bonusResponse)
    {
        The.paymentService.CallStreamPublish(ShareFunctions.GetShareObjectBonus(bonusResponse), false);
    }

    /// <summary>
    /// Only wins pass through the automatic flag; level-up and bonus shares pass false.
    /// </summary>
    public void ShareWin(int starsCount, DifficultyLevel difficultyLevel, bool automatic)
    {
        The.paymentService.CallStreamPublish(ShareFunctions.GetShareObjectWin(starsCount, difficultyLevel), automatic);
    }

	public void UpdateLastLevel(int index, Campaign currentCampaign, bool win, int scores)
	{
        StartCoroutine(SendPostRequest(GetLevelDoneRequest(index, currentCampaign, win, scores), request =>
        {

        }));
	}

    /// <summary>
    /// Unity calls this on pause; a lives-full notification is scheduled only when lives are empty.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            NotifyWhenLivesFull(true);
        }
    }

    public void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
		if (PaymentServiceExists())
		{
			The.paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
		}
    }

    /// <summary>
    /// Needs multiplayerState and its callback to be set.
    /// </summary>
    public void RegisterMultiplayerGameServer(string gameId)
    {
        multiplayerState.multiplayerCallback.OnRegisterGameServerMode(gameId);
    }

    public void RegisterConnectClientMode(string gameId)
    {
        multiplayerState.multiplayerCallback.OnRegisterConnectedClientMode(gameId);
    }

    public void ReceivedMemoryWarning(string message)
    {

    }

	/// <summary>
	/// These three read the partner price table; a missing type logs a warning and gives 0.
	/// </summary>
	internal static int GetItemValue(ItemType type)
	{
		if (PartnerSetup.CurrentPartnerConfig.Prices.ContainsKey(type))
		{
			return PartnerSetup.CurrentPartnerConfig.Prices[type].GetValue();
		}
		Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Item Value");

		return 0;
	}

    internal static int GetItemBonusValue(ItemType type)
    {
        if (PartnerSetup.CurrentPartnerConfig.Prices.ContainsKey(type))
        {
            return PartnerSetup.CurrentPartnerConfig.Prices[type].bonusRubies;
        }
        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Bonus Ruby Value");

        return 0;
    }

    internal static int GetItemBaseValue(ItemType type)
    {
        if (PartnerSetup.CurrentPartnerConfig.Prices.ContainsKey(type))
        {
            return PartnerSetup.CurrentPartnerConfig.Prices[type].baseRubies;
        }
        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Base Ruby Value");

        return 0;
    }

    /// <summary>
    /// Premium is read from the PREMIUM_ACCOUNT enchant, which Set switches on and off.
    /// </summary>
    public bool IsPremiumAccount()
    {
        return HasEnchant(WealthType.PREMIUM_ACCOUNT);
    }

    /// <summary>
    /// Only Duel and Ranked games have an opponent; other game types log and return null.
    /// </summary>
    public FriendInfo GetOpponentInfo()
    {
        if (multiplayerState != null)
        {
            if (multiplayerState.GameType == MultiplayerGameType.Duel)
            {
                return multiplayerState.opponentInfo;
            }
            
            if (multiplayerState.GameType == MultiplayerGameType.Ranked)
            {
                return multiplayerState.opponentInfo;
            }
            Debug.Log("Nety infi o sopernike: " + multiplayerState.GameType);
        }
        return null;
    }

    /// <summary>
    /// Null when the uid is not in ourFriends.
    /// </summary>
    public void SetOpponentInfo(string friendUid)
    {
        multiplayerState.opponentInfo = GetFriendInfo(friendUid);
    }

    public bool IsLivesOk()
    {
        return IsPremiumAccount() || Get(WealthType.LIVES) > 0;
    }

    /// <summary>
    /// The id is the lowercase campaign name plus "_levels". Example: campaign Forest gives
    /// "forest_levels".
    /// </summary>
    public AbstractRequest GetUnlockAchievementRequest(Campaign currentCampaign, int levelIndex)
    {
        string id = currentCampaign.ToString().ToLower() + "_levels";

        // Ids are capped at 32 characters.
        if (id.Length > 32)
        {
            id = id.Substring(0, 32);
        }

        UnlockAchievementRequest request = new UnlockAchievementRequest(id, levelIndex);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// True if the payment service supports any of the three partner logins checked below.
    /// </summary>
    public bool CanLogin()
    {
        if (IntegrationServiceExists())
        {
            if (The.IntegrationService.CanLoginWithFacebook())
            {
                return true;
            }

            if (The.IntegrationService.CanLoginWithGoogle())
            {
                return true;
            }

			if (The.IntegrationService.CanLoginWithOk())
			{
				return true;
			}
        }

        return false;
    }

    public bool CanLoginWithFacebook()
    {
        if (The.paymentService == null)
        {
            Debug.Log("No payments");
            return false;
        }
        Debug.Log("Can login with FB?" + The.paymentService.CanLoginWithFacebook());

        return The.paymentService.CanLoginWithFacebook();
    }

    public bool CanLoginWithGoogle()
    {
        if (The.paymentService == null)
        {
            Debug.Log("No payments");
            return false;
        }

        return The.paymentService.CanLoginWithGoogle();
    }

	public bool CanLoginWithOk()
	{
		if (The.paymentService == null)
		{
			return false;
		}
		return The.paymentService.CanLoginWithOk();
	}

    public int GetMyRank()
    {
        var friendInfoResponse = The.IntegrationService.GetMyInfo().friendInfoResponse;
        if (friendInfoResponse != null)
        {
            return friendInfoResponse.rating;
        }
        else
        {
            return 0;
        }
    }

    public static string GetMyPhoto()
    {
        return The.IntegrationService.GetMyInfo().photo;
    }

    /// <summary>
    /// Waits while the Loader scene is active, shows the dialog, then loads the server save. Equal
    /// computed hashes keep local. Otherwise the side with more completed levels wins, and a tie
    /// keeps local. Example: server 40, local 38 takes the server save.
    /// </summary>
    public IEnumerator ShowMergeDialog(Progress localProgress, string localDescr, SaveLogInfo remoteSaveInfo)
	{
        // Polls once per frame.
        while (Application.loadedLevelName == "Loader")
        {
            yield return null;
        }

        Transform popup = null;
		if (MergeDialog != null)
		{
			popup = NGUITools.AddChild(GuiBase.UIRoot2D.gameObject, MergeDialog).transform;

			popup.localPosition = new Vector3(0, 0, -100);

			// Button1 describes the local save and Button2 the server save; Button2 shows
			// "Loading" until the server save arrives, or the raw description for developers.
			popup.FindChild("Button1").FindChild("Label").GetComponent<UILabel>().text = localProgress.GetNiceDescription(Progress.GetDescriptionFromText(localDescr));
			popup.FindChild("Button2").FindChild("Label").GetComponent<UILabel>().text = GlobalSetup.Developer ? remoteSaveInfo.description : Localization.Get("Loading");
		}

		Progress serverProgress = null;

	    // When the server save loads, the choice is made automatically; the buttons only matter if
	    // they are clicked first or the server save fails to load.
	    StartCoroutine(SendPostRequestBytes(LoadSaveRequest(), (responseData) =>
	    {
	        string localSaveHash;
	        String localText = localProgress.GetSaveTextAndHash(out localSaveHash);
            String localTextNoMerge = localProgress.GetPlainSaveText();
            Debug.LogError("SAVE: Real local save hash = " + localSaveHash + ". Text = " + localTextNoMerge + "\nProtected text: " + localText);

            try
            {
                serverProgress = Progress.LoadProgressFromBytes(remoteSaveInfo.saveHash, responseData.www.ResponseBytes());
            }
            catch (Exception e)
            {
                Debug.LogError("Error while loading progress from server: " + e);
            }

            if (serverProgress != null)
            {
                string serverSaveHash;
                String serverText = serverProgress.GetSaveTextAndHash(out serverSaveHash);
                String serverTextNoMerge = serverProgress.GetPlainSaveText();
                Debug.LogError("SAVE: Real server save hash = " + serverSaveHash + ". Plain Text = " + serverTextNoMerge + "\nProtected text: " + serverText);

				if (MergeDialog != null)
				{
					popup.FindChild("Button2").FindChild("Label").GetComponent<UILabel>().text = serverProgress.GetNiceDescription(Progress.GetDescriptionFromText(remoteSaveInfo.description));
				}

                // Compares hashes computed from both progress objects now, not the stored hashes.
                if (localSaveHash == serverSaveHash)
                {
                    Debug.LogError("SAVE: Auto merge because of equal hash");
                    ResolveMergeDialogAsLocal(remoteSaveInfo, popup);
                }
                else
                {
                    // Completed-level counts decide between the two saves; a tie keeps local.
                    if (serverProgress.GetTotalCompletedLevelsCount() > localProgress.GetTotalCompletedLevelsCount())
                    {
                        Debug.Log("Take server save");
                        ResolveMergeDialogAsServer(remoteSaveInfo, popup);
                    }
                    else
                    {
                        Debug.Log("Take local save");
                        ResolveMergeDialogAsLocal(remoteSaveInfo, popup);
                    }
                }
            }
            
        }));

		// Button1 keeps the local save and Button2 takes the server save.
		if (MergeDialog != null)
		{
			UIEventListener.Get(popup.FindChild("Button1").gameObject).onClick = a =>
			{
				ResolveMergeDialogAsLocal(remoteSaveInfo, popup);
			};

			UIEventListener.Get(popup.FindChild("Button2").gameObject).onClick = a =>
			{
				ResolveMergeDialogAsServer(remoteSaveInfo, popup);
			};
		}
	}

    /// <summary>
    /// Needs both this service and a payment service to exist.
    /// </summary>
    public static bool PaymentServiceExists()
    {
        if (IntegrationServiceExists() && The.paymentService != null)
        {
            return true;
        }

        return false;
    }

    public static bool IntegrationServiceExists()
    {
        if (The.IntegrationService != null)
        {
            return true;
        }

        return false;
    }

	public static bool ShowMoreGames()
	{
		return false;
	}
    
    public static bool ShowRatePopup()
    {
        return false;
    }

    public static bool ShowAds()
    {
        return false;
    }

    public static void sendAppScreenHit(string s, string s2 = "")
    {

    }

    public static void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
    {

    }
}
