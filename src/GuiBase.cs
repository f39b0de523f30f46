/*
 * Central static entry point for the NGUI interface. Most Show, Open and Spawn methods follow one
 * pattern: get a prefab from PrefabLibrary, clone it under the 2D UI root with NGUITools.AddChild,
 * configure it, attach the caller's close callback and start its animation. The UI root and GUI
 * camera come from a GuiBasePrefabs component that is found in the scene on first use and
 * registers the camera back here. A static queue shows queued popups one at a time: AddPopupQueue
 * starts an action only when it is the sole entry, and RunPopupQueue drops the finished head and
 * starts the next. The class also keeps the resource listener list and the scale factor for
 * immediate-mode GUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GuiBase
{
    /// <summary>
    /// Backing field for GuiCamera, filled through the setter by GuiBasePrefabs.ManualAwake.
    /// </summary>
    static Camera guiCamera;

    internal bool pauseOnNGui = true;

    /// <summary>
    /// Uniform scale used by SetGuiMatrix, set by UpdateResizeKoef to the smaller of the width and
    /// height ratios against the target size.
    /// </summary>
    public static float resizeKoef = 1;
    internal static float mainCameraHeight = 1;

    /// <summary>
    /// Cached screen size, taken in the static constructor and refreshed only by UpdateResizeKoef,
    /// so it can lag behind Screen.width and Screen.height in between.
    /// </summary>
    internal static float screenWidth;
    internal static float screenHeight;

    /// <summary>
    /// When set, ResizeScreen hands resizing to this object instead of calling UpdateResizeKoef.
    /// </summary>
    public static  ScreenManager screenManager;

    /// <summary>
    /// The getter lazily asks the scene's GuiBasePrefabs to run ManualAwake, which assigns the
    /// camera through the setter; it can still return null if there are no prefabs or their camera
    /// field is empty.
    /// </summary>
    public static Camera GuiCamera
    {
        get
        {
            if (guiCamera == null && GuiPrefabs != null)
            {
                GuiPrefabs.ManualAwake();
            }
            return GuiBase.guiCamera;
        }
        set
        {
            GuiBase.guiCamera = value;
        }
    }

    /// <summary>
    /// Parent of every popup created here; reads GuiPrefabs on each access, so it throws a
    /// NullReferenceException when the scene has no GuiBasePrefabs.
    /// </summary>
    protected internal static UIRoot UIRoot2D { get { return GuiPrefabs.uiRoot2D; } }

    internal static bool ShowShortcuts
    {
        // A missing key counts as 1, so shortcuts are shown by default; any nonzero stored value
        // reads as true, and the setter saves to disk at once.
        get { return PlayerPrefs.GetInt("ShowShortcuts", 1) != 0; }
        set { PlayerPrefs.SetInt("ShowShortcuts", value? 1 : 0); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Half the screen size rounded up, e.g. a width of 1081 gives Ceil(540.5) = 541; the float
    /// variants below keep the fraction.
    /// </summary>
    internal static int ScreenWidthDiv2 { get { return (int)Mathf.Ceil(Screen.width*1f/2f); } }
    internal static int ScreenHeightDiv2 { get { return (int)Mathf.Ceil(Screen.height * 1f / 2f); } }

    internal static float ScreenWidthDiv2Float { get { return  Screen.width * 1f / 2f; } }
    internal static float ScreenHeightDiv2Float { get { return Screen.height * 1f / 2f; } }

    public delegate void OnLanguageChange();

    /// <summary>
    /// The head entry is the popup currently showing; it stays in the list until RunPopupQueue
    /// removes it, which is how later entries know to wait.
    /// </summary>
    static List<Action> PopupQueue = new List<Action>();

    /// <summary>
    /// Runs once before GuiBase is first used, caching the screen size and registering
    /// UpdateLanguage as the language-change callback.
    /// </summary>
    static GuiBase()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        LanguageUtils.UpdateLanguageCallback = UpdateLanguage;

    }

    /// <summary>
    /// Cache for GuiPrefabs; GuiBasePrefabs.OnDestroy resets it to null so the next access searches
    /// the scene again.
    /// </summary>
    private static GuiBasePrefabs guiPrefabs;

    internal static string duelFriendUid;
    internal static string duelInvitationFriendUid;

    public static GuiBase.OnLanguageChange onLanguageChange;

    /// <summary>
    /// A single selector instance reused by ShowDifficultySelectorOrLoadLevel; it is created only
    /// when missing, and Unity's null check also recreates it after the object is destroyed.
    /// </summary>
    static DifficultySelector difficultySelector;
    /// <summary>
    /// Holds the most recent payment window and is overwritten on each OpenPaymentWindow call that
    /// opens one.
    /// </summary>
    internal static BuyScreenNew paymentWindow;

    /// <summary>
    /// Add does not check for duplicates, so a listener added twice is notified twice, and Remove
    /// drops only one copy.
    /// </summary>
    public static List<IResourcesListener> ResourceListeners = new List<IResourcesListener>();

    /// <summary>
    /// Forwards to GuiPrefabs.UpdateLanguage, which fires onLanguageChange.
    /// </summary>
    public static void UpdateLanguage()
    {
        GuiPrefabs.UpdateLanguage();
    }

    /// <summary>
    /// Instantiates the "ui/UIRoot" resource without a parent and names it "!UIRoot", but only when
    /// the scene has no UIRoot at all; the list only serves to count them.
    /// </summary>
    public static void CheckOrAddUIRoot()
    {
        List<UIRoot> roots = new List<UIRoot>();
        foreach (UIRoot item in UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)))
        {
            roots.Add(item);
        }

        if (roots.Count == 0)
        {
            Transform root = NGUITools.AddChild(null, Resources.Load("ui/UIRoot") as GameObject).transform;
            root.name = "!UIRoot";
        }
    }


    internal static GuiBasePrefabs GuiPrefabs
    {
        set { guiPrefabs = value; }
        // On a cache miss the scene is searched and each match is assigned in turn, so the last
        // one returned wins; with no match the result stays null.
        get
        {
            if (guiPrefabs == null)
            {
                foreach (var item in UnityEngine.Object.FindObjectsOfType(typeof(GuiBasePrefabs)))
                {
                    GuiPrefabs = item as GuiBasePrefabs;

                }
            }

            return guiPrefabs;
        }
    }

    void Awake()
    {

        ResizeScreen();

    }





    /// <summary>
    /// Delegates to screenManager when one is registered, otherwise recomputes resizeKoef directly.
    /// </summary>
    public static void ResizeScreen()
    {
        if (screenManager != null)
        {
            screenManager.ResizeScreen();
        }
        else
        {
            UpdateResizeKoef();
        }
    }

    /// <summary>
    /// Refreshes the cached screen size and compares it to UIRootAdjustment's target size.
    /// </summary>
    internal static void UpdateResizeKoef(bool hasBottomPanel = false)
    {
     

        screenHeight = Screen.height;
        screenWidth = Screen.width;


        int targetWidth = UIRootAdjustment.GetTargetWidth();
        int targetHeight = UIRootAdjustment.GetTargetHeight();

        // Taking the minimum keeps the whole target area on screen, e.g. 1920x1200 against
        // 1280x720 gives Min(1.5, 1.667) = 1.5.
        resizeKoef = System.Math.Min(screenWidth / targetWidth, screenHeight / targetHeight);
    }


    /// <summary>
    /// The action runs at once only when it becomes the sole entry; otherwise it waits. Queuing A
    /// then B runs A, and B runs when A's close calls RunPopupQueue.
    /// </summary>
    public static void AddPopupQueue(Action showPopupAction)
        {
            if (showPopupAction != null)
            {
                PopupQueue.Add(showPopupAction);
            }

            if (PopupQueue != null && PopupQueue.Count == 1)
            {
                PopupQueue[0]();
            }

        }

        /// <summary>
        /// Removes the closed first entry, then runs the next one, which stays first while it shows,
        /// so a popup it queues is not started at once.
        /// </summary>
        public static void RunPopupQueue()
        {
            if (PopupQueue != null && PopupQueue.Count > 0)
            {
                PopupQueue.RemoveAt(0);
                if (PopupQueue.Count > 0) PopupQueue[0]();
            }
        }


    public static void SetGuiMatrix()
    {

        // Scales later OnGUI drawing by resizeKoef on x and y, leaving z at 1.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(resizeKoef, resizeKoef, 1));
    }

    public static void TakeScreenshot()
    {
        // Uses the cached field rather than the GuiPrefabs property, so it depends on
        // GuiBasePrefabs having registered itself already.
        guiPrefabs.TakeScreenshot();
    }


    public static void ShowDailyPopup(BonusResponse bonusResponse, Action action)
    {
    }

    public static void ShowBonusRubyPopup(BonusResponse bonusResponse, Action recheckGiftsAndBonuses)
    {
    }

    public static void ShowBonusLifePopup(BonusResponse bonusResponse, Action recheckGiftsAndBonuses)
    {
    }

    public static void ShowBonusArtifactPopup(BonusResponse bonusResponse, Action recheckGiftsAndBonuses)
    {
    }

    public static void ShowReceivedGiftPopup(GiftResponse giftResponse, Action updateDailyBonus)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(ReceivedGiftPopup));

        // updateDailyBonus becomes the close callback, so the caller's follow-up runs after this
        // popup closes.
        ReceivedGiftPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<ReceivedGiftPopup>();
        script.SetGift(giftResponse);
        script.onClose = updateDailyBonus;
        script.StartAnimation();
    }

    public static void SendMassGift(Action action = null)
    {
        // When gifts cannot be sent now, a notice is shown instead: the timer popup if gifting is
        // possible in general, otherwise the invite popup. Either way the action runs on close.
        if (The.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            IngamePopup popup = PrefabLibrary.GetPopup(typeof(SendMassGiftPopup));
            SendMassGiftPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<SendMassGiftPopup>();
            script.ReloadFriends();
            script.onClose = action;
            script.StartAnimation();
        }
        else
        {
            ShowDefaultIngamePopup(action, The.IntegrationService.LoginData.CanGiftsBeSentInGeneral ? typeof(GiftNotSentTimerPopup) : typeof(GiftNotSentInvitePopup));
        }
    }

    public static void ShowDefaultIngamePopup(Action close, Type type)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(type);
        // Fetching the base IngamePopup component lets this serve any popup type whose prefab
        // carries an IngamePopup-derived component.
        IngamePopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<IngamePopup>();
        script.onClose = close;
        script.StartAnimation();
    }

    public static void SendGiftPopup(Action onClose, FriendInfo friendInfo)
    {
        if (The.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            IngamePopup popup = PrefabLibrary.GetPopup(typeof(SendGiftPopup));

            SendGiftPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<SendGiftPopup>();
            script.SetFriendInfo(friendInfo);

            script.onClose = onClose;

            script.StartAnimation();
        }
        else
        {
            ShowDefaultIngamePopup(onClose, The.IntegrationService.LoginData.CanGiftsBeSentInGeneral ? typeof(GiftNotSentTimerPopup) : typeof(GiftNotSentInvitePopup));
        }
    }

    // No profile popup exists: the friend's name is shown in a plain notice.
    public static void FriendProfilePopup(FriendInfo friendInfo)
    {
        ConfirmPopup(friendInfo.GetFullName());
    }

    /// <summary>
    /// A null config is checked as Campaign.None. With no player the menu loads; with a locked
    /// campaign only a log line is written; with too few lives the life or VIP popup comes first.
    /// </summary>
    public static void ShowDifficultySelectorOrLoadLevel(LevelConfig currentLevelConfig)
    {
        
        Campaign campaign = Campaign.None;
        if(currentLevelConfig != null)
        { 
            campaign = currentLevelConfig.Campaign;
        }
        if (Session.GetPlayer() == null)
        {
            Session.LoadMenu();
        }
        else if (Session.GetPlayer().IsCampaignAvailable(campaign))
        {
            if (The.IntegrationService.IsLivesOk())
            {
                if (difficultySelector == null)
                {
                    IngamePopup popup = PrefabLibrary.GetPopup(typeof(DifficultySelector));

                    difficultySelector = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<DifficultySelector>();
                }
                difficultySelector.SetLevel(currentLevelConfig);
                difficultySelector.StartAnimation();
            }
            else
            {
                // Retries only if lives are now sufficient, so closing the popup without getting
                // lives does not reopen it.
                ShowLifeAndVipPopup(() =>
                {
                    if (The.IntegrationService.IsLivesOk())
                    {
                        ShowDifficultySelectorOrLoadLevel(currentLevelConfig);
                    }
                });
            }
        }
        else
        {
            Debug.Log("Campaign " + campaign + " locked!");
        }
    }

    public static void ShowLifeAndVipPopup(Action onClose = null)
    {
        // Below the maximum, e.g. 3 of 5 lives, the life popup appears; at or above it the VIP
        // popup appears instead.
        if (RubySetup.MaxLives > The.IntegrationService.Get(WealthType.LIVES))
        {
            IngamePopup popup = PrefabLibrary.GetPopup(typeof(LifePopup));

            LifePopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<LifePopup>();
            script.SetMissingLives();
            script.onClose = onClose;
            script.StartAnimation();
        }
        else
        {
            IngamePopup popup = PrefabLibrary.GetPopup(typeof(VipPopup));

            VipPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<VipPopup>();
            script.onClose = onClose;
            script.SetText();
            script.StartAnimation();
        }
    }
    public static void OpenPaymentWindow(Action onClose = null)
    {

        if (PartnerSetup.CurrentPartnerConfig.RealMoneyPurchaseDisabled)
        {
            // The localized "CompleteMissionsForGold" format is filled with the current ruby
            // count, and onClose is passed as the confirm popup's close callback.
            ConfirmPopup(string.Format(Localization.Get("CompleteMissionsForGold"), The.IntegrationService.Get(WealthType.RUBIES)), null, null, onClose);

        }
        else
        {
            IngamePopup popup = PrefabLibrary.GetPopup(typeof(BuyScreenNew));
            paymentWindow = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<BuyScreenNew>();
            paymentWindow.StartAnimation();
            paymentWindow.onClose = onClose;
        }


    }

    public static void AddResourceListener(IResourcesListener resourcesListener)
    {
        ResourceListeners.Add(resourcesListener);
    }

    public static void RemoveResourceListener(IResourcesListener resourcesListener)
    {
        ResourceListeners.Remove(resourcesListener);
    }

    public static void UpdateResourceListeners()
    {
        // The loop iterates over a copy so a listener may add or remove itself inside
        // UpdateResources without breaking the enumeration.
        List<IResourcesListener> listenersCopy = new List<IResourcesListener>(ResourceListeners);
        foreach (IResourcesListener resourcesListener in listenersCopy)
        {
            resourcesListener.UpdateResources();
        }
    }

    public static void ShowWinPopup()
    {
        Debug.Log("Calling win popup");
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(WinLevelPopup));

        WinLevelPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<WinLevelPopup>();
        script.StartAnimation();
    }

    public static void ShowLosePopup(LostCondition lostCondition)
    {

        IngamePopup popup = PrefabLibrary.GetPopup(typeof(LoseLevelPopup));

        LoseLevelPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<LoseLevelPopup>();

        script.SetLoseCondition(lostCondition);
        script.StartAnimation();

    }

    public static TextAnimation SpawnBigText(string text, Action startGame = null)
    {
        // Centered text with a duration of 1; startGame becomes onFinished. It reads the
        // guiPrefabs field directly, as the other Spawn methods do.
        TextAnimation textAnimation = NGUITools.AddChild(UIRoot2D.gameObject, guiPrefabs.floatingTextRedPrefab.gameObject).GetComponent<TextAnimation>();
        textAnimation.transform.localPosition = Vector3.zero;
        textAnimation.StartAnimation(true);
        textAnimation.animDuration = 1f;
        textAnimation.SetText(text, true);
        textAnimation.onFinished = startGame;
        return textAnimation;
    }

    public static TextAnimation SpawnColoredText(Vector3 spawnPosition, int resources, ColorKind color)
    {
        TextAnimation textAnimation = NGUITools.AddChild(UIRoot2D.gameObject, guiPrefabs.floatingTextPrefab.gameObject).GetComponent<TextAnimation>();
        textAnimation.SetPosition(spawnPosition);
        textAnimation.SetColor(color);
        textAnimation.StartAnimation(false);
        // NGUI bold markup around a plus sign, e.g. 25 becomes "[b]+25[/b]".
        textAnimation.SetText("[b]+" + resources + "[/b]", true);
        return textAnimation;
    }

    public static void SpawnFloatingSprite(string spriteName)
    {
        FloatingSprite floatingIcon = NGUITools.AddChild(UIRoot2D.gameObject, guiPrefabs.floatingSpritePrefab.gameObject).GetComponent<FloatingSprite>();
        floatingIcon.SetSprite(spriteName);
    }

    /// <summary>
    /// The backup prefab is preferred when one is given. Returns false only when there is no backup
    /// and the library has no picker; otherwise the popup is shown and true is returned.
    /// </summary>
    public static bool ShowLanguagesPopup(Action onClose, LanguagePickerPopup popupBackupPrefab)
    {
        IngamePopup popup;
        if (popupBackupPrefab == null)
        {
            popup = PrefabLibrary.GetPopup(typeof(LanguagePickerPopup));
            if (popup == null)
            {
                return false;
            }
        }
        else
        {
            popup = popupBackupPrefab;
        }

        LanguagePickerPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<LanguagePickerPopup>();
        script.onClose = onClose;
        script.StartAnimation();
        return true;
    }

    public static void ShowMissionStartPopup(string targetText, Action startGame)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(MissionPopup));

        MissionPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<MissionPopup>();
        script.SetText(targetText);
        script.onClose = startGame;
        script.StartAnimation();
    }

    public static void ShowBuySpellPopup(SpellKind spellKind, bool castDialogAfterBuy = true, Action onClose = null)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(BuySpellPopup));

        BuySpellPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<BuySpellPopup>();
        script.SetSpellKind(spellKind);
        script.onClose = onClose;
        script.castDialogAfterBuy = castDialogAfterBuy;
        script.StartAnimation();
    }

    public static void ConfirmPopup(string headerText, string buttonText = "", Action confirmAction = null, Action onClose = null)
    {
        Debug.Log("Calling confirm popup with text:" + headerText);
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(ConfirmPopup));

        // onClose is set before Init, and confirmAction is handed to Init.
        var confirmPopup = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<ConfirmPopup>();
        confirmPopup.onClose = onClose;
        confirmPopup.Init(headerText, buttonText, confirmAction);
        confirmPopup.StartAnimation();
    }
    public static void RatePopup(string headerText, string yesText, string noText, string rejectText, Action confirmAction, Action noAction, Action onClose = null)
    {
        Debug.Log("Calling rate popup with text:" + headerText);
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(RateGamePopup));
        // Unlike most popups here, a missing prefab is handled: an error is logged and nothing is
        // shown.
        if (popup != null)

        {
            var ratePopup = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<RateGamePopup>();
            ratePopup.Init(headerText, yesText, noText, rejectText, confirmAction, noAction, onClose);
            ratePopup.StartAnimation();
        }
        else
        {
            Debug.LogError("Rate popup not found!");
        }
    }

    public static void ShowSpellPopup(SpellKind spellKind, Action onClose = null)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(SpellPopup));

        SpellPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<SpellPopup>();
        script.SetSpellKind(spellKind);
        script.onClose = onClose;
        script.StartAnimation();
    }

    /// <summary>
    /// Refreshes progress, sets it up for the highest unlocked campaign, and opens the world map on
    /// that campaign.
    /// </summary>
    public static void StartCampaignsPopup(bool moveToMainMenu = false)
    {
        Session.CheckProgress();

        Campaign unlockedCampaign = Session.Progress.GetMaxUnlockedCampaign();
        Session.Progress.SetupForCampaign(unlockedCampaign);

        ShowWorldMapPopup(unlockedCampaign, moveToMainMenu);
    }

    public static void ShowOldCampaignSelectionScreen(bool moveToMainMenu = false)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(CampaignSelectionScreen));

        CampaignSelectionScreen script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<CampaignSelectionScreen>();
        script.moveToMainMenu = moveToMainMenu;
        script.StartAnimation();
    }

    public static void ShowWorldMapPopup(Campaign campaign, bool moveToMainMenu = false)
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(WorldMap));
        // Checks the WorldMap component of the prefab, not of an instance; if it has no map and
        // levels are not filled, the old selection screen opens and the campaign argument is not
        // used.
        if (popup.GetComponent<WorldMap>().CampaignsMap != null || AllLevels.levelsFilled)
        {
            WorldMap script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<WorldMap>();
            script.SetCurrentCampaign(campaign);
            script.StartAnimation();
        }
        else
        {
            ShowOldCampaignSelectionScreen(moveToMainMenu);
        }
    }

    public static void ShowMissionQuitPopup()
    {
        IngamePopup popup = PrefabLibrary.GetPopup(typeof(QuitMissionPopup));

        QuitMissionPopup script = NGUITools.AddChild(UIRoot2D.gameObject, popup.gameObject).GetComponent<QuitMissionPopup>();
        script.SetText();
        script.StartAnimation();
    }

    /// <summary>
    /// With a player, a missing level falls back to the campaign popup. Without a player, index 0
    /// goes to the dev level, but ShowDifficultySelectorOrLoadLevel then finds no player and loads
    /// the menu.
    /// </summary>
    public static void ShowReplayThisLevelPopup(CampaignLevelIndex index)
    {
        if (Session.GetPlayer() != null)
        {
            var levelConfig = CampaignSetup.Campaigns[index.campaign].GetLevelByIndex(index.levelIndex);
            if (levelConfig != null)
            {
                ShowDifficultySelectorOrLoadLevel(levelConfig);
            }
            else
            {
                StartCampaignsPopup(true);
            }
        }
        else
        {
            if (index.levelIndex == 0)
            {
                ShowDifficultySelectorOrLoadLevel(The.gameLogic.DevLevel);
            }
            else
            {
                StartCampaignsPopup(true);
            }
        }
    }
}
