/// <summary>
/// Declares the shared enumerations the game uses for partners and stores, board cells and items,
/// spells, monsters, purchases, UI fonts, build options and network messages. Most are plain named
/// constants, several pin explicit numbers, and BuildFlags is a bit-flag set. Where numbers are
/// implicit they follow declaration order from zero, so inserting or reordering a member changes
/// the value of every member after it.
/// </summary>
public enum PartnerKind
{
    None, Cheats, Dalderio, Inbox, Facebook,
    Soomla, Ok, Vk, Kongregate, Moimir,
    Samsung, Nopay, Fog, NotDoppler, DalderioStandalone,
    SoditaMobile, WildTangent, OkAndroid, Unknown, UC,
	NetDragon, WeChat, PlaystoreAndroid, Amazon, Draugiem, AppStoreiOS, MiniJ, ToomkyGames, GooglePlus, WindowsPhone,
	Steam, XsollaPay, XsollaPay2, PayPalPay, AppStore, Odnoklassniki, VKontakte, Standalone, WebPlayer, Desktop,
	ChinaSocial, Mailru, Mobile, GoogleWallet, GoogleWallet2, GoogleWalletGames, OdnoklassnikiMobile, ChinaMobile, MiniPlay, CenterGame
}

/// <summary>
/// Implicit values run from Pack25 = 0 to Pack1000 = 5, following declaration order.
/// </summary>
public enum GoldPack
{
    Pack25,
    Pack50,
    Pack100,
    Pack200,
    Pack500,
    Pack1000
}

public enum ResourceType
{
    Ruby,
    Life,
    PremiumAccount,
    Gift
}

public enum PublisherKind
{
	Default,
	Eva,
	Fog,
	NotDoppler,
	EvaVk,
	Kongregate,
	MiniJ,
	ToomkyGames,
	DaldeRio, AlsaRia, MelveZa, FogAd, Sandbox
}

public enum CellKind
{
	Normal = 0,
	Jelly = 1,
    Jelly2 = 2,
    Jelly3 = 3,
    Jelly4 = 4,
    Chocolate = 5,
    Creme = 6
}

public enum FinishState
{
    None = 0,
    Win = 1,
    Disconnected = 2,
    Lose = 3
}

/// <summary>
/// Number 4 is not assigned, so casting 4 to ItemKind yields an unnamed value rather than any
/// member.
/// </summary>
public enum ItemKind
{
    None = 0, //Empty
    Normal = 1, //Simple stones
    LineCandy = 2, //Linebomb (line bonus)
    Mega = 3, //Monument
    Fantik = 5, //Reactor candy (bomb bonus)
    Joker = 6, //Grail (joker)
    Harvest = 7, //Harvester candy
    LineHorizontal = 8, //Horizontal linecandy
    LineVertical = 9, // Vertical linecandy
    Chocolate = 10,// chocolate
}

/// <summary>
/// Only None and Instant are numbered; FilesTxt continues at 2 and each later member adds one,
/// ending at DemoCampaign = 16.
/// </summary>
public enum Pack
{
    None = 0,
    Instant = 1,
    FilesTxt,
    ResourceLoadStub,
    MainMenu,
    MainMenuAdditive,
    level01comix,
    level01,
    level02,
    UpgradeScreen,
    level03,
    level04comix,
    level04,
    HumanCampaign,
    Network,
    NatureCampaign,
    DemoCampaign
}

public enum ShareImageSize
{
    Standart = 0, 
    Small
}

public enum ShareActionTypes
{
    BonusDaily = 0,
    BonusReferral = 1,
    BonusPerDay = 2,
    BonusOneTime = 3,
    BonusVip = 4,
    CollectArtifact = 5,
    UnlockMonster = 6,
    UnlockSpell = 7,
    UnlockBuilding = 8,
    UpgradeMonster = 9,
    UpgradeSpell = 10,
    UpgradeBuilding = 11,
    LevelUp = 12,
    Win = 13
}

/// <summary>
/// Named spells start at 100, keeping them numerically apart from the zero-valued None.
/// </summary>
public enum SpellKind
{
	None = 0,
	TimeFreeze = 100,
	Shuffle = 101,
	Joker = 102,
	Mega = 103,
    Killer = 104,
    AddMoves = 105,
    AddTime = 106
}

/// <summary>
/// Monster values also start at 100, so the same number can stand for both a monster and a spell;
/// only the enum type tells them apart.
/// </summary>
public enum MonsterKind
{
	None = 0,
	Apprentice = 100,
    Journeyman = 101,
    Artisan = 102,
    GrandMaster = 103
}

public enum BonusType
{
	PER_DAY,
	PER_DAY_CHAINED,
	ONE_TIME,
	REFERRAL,
	VIP
}

public enum BonusKind
{
	VipBonusGold,
	VipBonusStars,
	VipBonusRubies,
	ChainedBonus,
	RegistrationBonus
}

/// <summary>
/// Every product carries an explicit number from 0 to 35, so the store groups can be reordered
/// without shifting values; a member added without a number takes the previous value plus one,
/// which can duplicate an existing one.
/// </summary>
public enum ItemType
{
    //OLD
	purchase_rubies = 0, 
	premium_account = 1,
	
    //ANDROID
	purchase_100_rubies = 2, 
	purchase_250_rubies = 3,
	purchase_750_rubies = 4, 
	purchase_2000_rubies = 5, 

    //OK
    purchase_30_rubies = 6,
    purchase_55_rubies = 7,
    purchase_120_rubies = 8,
    purchase_260_rubies = 9,
    purchase_700_rubies = 10,
    purchase_1500_rubies = 11,

	//new SOOMLA: PLAYSTORE
	purchase_25_rubies_playstore = 12,
	purchase_55_rubies_playstore = 13,
	purchase_120_rubies_playstore = 14,
	purchase_260_rubies_playstore = 15,
	purchase_700_rubies_playstore = 16,
	purchase_1500_rubies_playstore = 17,
	purchase_4000_rubies_playstore = 18,

	//new SOOMLA: APPSTORE
	purchase_25_rubies_appstore = 19,
	purchase_55_rubies_appstore = 20,
	purchase_120_rubies_appstore = 21,
	purchase_260_rubies_appstore = 22,
	purchase_700_rubies_appstore = 23,
	purchase_1500_rubies_appstore = 24,
	purchase_4000_rubies_appstore = 25,

    //new SOOMLA: GLOBAL
    purchase_25_rubies = 26,
    purchase_350_rubies = 27,
    purchase_4000_rubies = 28,

    //new SOOMLA: SAMSUNGAPPS
    purchase_25_rubies_samsung = 29,
    purchase_55_rubies_samsung = 30,
    purchase_120_rubies_samsung = 31,
    purchase_260_rubies_samsung = 32,
    purchase_700_rubies_samsung = 33,
    purchase_1500_rubies_samsung = 34,
    purchase_4000_rubies_samsung = 35
}

/// <summary>
/// Random is 0, so a default ColorKind means Random; each colour's value is one more than the digit
/// in its name, for example Green0 = 1 and Blue5 = 6.
/// </summary>
public enum ColorKind
{
    Random = 0,
    Green0 = 1,
    Red1 = 2,
    Yellow2 = 3,
    Violet3 = 4,
    Orange4 = 5,
    Blue5 = 6
}

/// <summary>
/// All (1) is a separate member from None (0), and neither names a concrete language.
/// </summary>
public enum Language
{
    None = 0,
    All = 1,
    English = 2,
    Russian = 3,
    Chinese = 4,
    Latvian = 5,
    Spanish = 6,
    Japanese = 7,
    Korean = 8,
    Dutch = 9
}

public enum DifficultyLevel
{
    None = 0,
    Easy = 1,
    Normal = 2,
    Hard = 3,
    Insane = 4
}

public enum GameType
{
    None = 0,
    Dev = 1,
    Skirmish = 2,
    Campaign = 3,
    Network = 4,

    AfterNetwork = 5
}

public enum MusicTrackKind
{
    None = 0,
    MainMenu = 1,
    InGame = 2,
    FinalScreen = 3
}

public enum ErrorKind
{
    None = 0,
    Debug = 1,
    Warning = 2,
    Error = 3,
    Fatal = 4
}

public enum DefeatMode
{
    None = 0,
    Resurrect = 1,
    HeroDeath = 2,
    Restart = 3
}

/// <summary>
/// Builds do not have this options
/// </summary>
[System.Flags]
public enum BuildFlags
{
    /// <summary>
    /// Each option is a distinct power of two so options combine with bitwise OR; for example Demo
    /// | Cheats gives 9, and None (0) means no option is set.
    /// </summary>
    None = 0,
    Demo = 1,
    Minimal = 2,
    HideComix = 4,
    Cheats = 8, // Чит меню
    ShowLogo = 16, //Компания
    HideStarring = 32,//прячем опенинг
    ResourcesBase = 64,
    Monsters2D = 128,
    Monsters3D = 256,
	ChinaServer = 512
}

/// <summary>
/// BundlesDisabled (default) - VG stuff and all spells works fine
/// BundlesEnabled - Only some levels available, some monsters, spells and other stuff is disabled, all campaign levels available
/// </summary>
public enum BundlesKind
{
	BundlesEnabled,
	BundlesDisabled
}

public enum Campaign
{
	None,
	FirstCampaign,
	SecondCampaign,
	ThirdCampaign,
    /// <summary>
    /// FourthCampaign is pinned to 5, leaving 4 unnamed, and Update then takes 6 by implicit
    /// increment.
    /// </summary>
    FourthCampaign = 5,
	Update
}

public enum LevelKind
{
    None,
    Campaign
}

public enum LostCondition
{
    TimeOut, 
    MovesOut, 
    ManualLost,
    NoPossibleMoves
}

public enum WinCondition
{
    None, 
    Scores,
    DestroyTargetItems,
    DestroyAllJelly,
    DestroyAllChocolate,
    CollectTargetItems,
    ShowTargetItems
}

public enum GameState
{
    None = 0,
    Waiting = 1,
    Connected = 2,
    Stopping = 3
}

public enum MultiplayerKind
{
    None = 0,
    Skirmish,
    Deathmatch,
    Cooperative,
    QuickPlay,
    DuelHuman,
    DuelNature
}

public enum MultiplayerGameType
{
    None = 0,
    Ranked = 1,
    Unranked = 2,
    Coop = 3,
    Duel = 4
}

/// <summary>
/// Vertical is 0, so a default orientation is vertical.
/// </summary>
public enum LineCandyOrientation { Vertical, Horizontal };

internal enum GameKind { Dev, Campaign, Endless };

public enum Quality { 
	LegacyMobile, 	//old simple mobiles, units have very low lod level
	CommonMobile,	//usual mobiles
	TopMobile,		//high-end mobiles with high shader complexity
	/// <summary>
	/// Simple through Fantastic continue after the three mobile tiers (0 to 2), taking 3 to 6.
	/// </summary>
	Simple, Good, Beautiful, Fantastic }


public enum BuildTargetGroupDaldeRio
{
	/// <summary>
	/// Standalone through XBOX360 take 1 to 6 implicitly; 8, 10 and 13 are skipped, so those
	/// numbers have no name.
	/// </summary>
	Unknown = 0, Standalone, WebPlayer, Wii, iPhone, PS3, XBOX360, Android = 7, GLESEmu = 9, NaCl = 11, FlashPlayer = 12, Metro = 14, WP8 = 15, BB10 = 16, Tizen = 17
}

public enum DuelStatus
{
    None,
    UnseenInvite,//received by push notification
    Waiting,//I've invited opponent and waiting his answer
    ReadyGame,//my friend accepted my invite and waiting my clock
    Started,//game started - I've clocked
    Denied,//opponent denied my invite (must be closed mutual)
    Finished,//finish Competition Screen
    Canceled//manually canceled
}

public enum GiftType
{
	LIFE //LoveHearts
}

public enum StatisticsFinishState
{
    PreLose = 0, 
    WinCampaign = 1, 
    WinSkirmish = 2, 
    LoseCampaign = 3, 
    WinOrLoseSkirmish = 4,
}

public enum LabelFontName
{
    None = 0, 
    StandartFont, 
    StandartBoldFont, 
    HeaderFont, 
    ComixFont, 
    BigHeaderFont,
}

public enum LabelFontSizeName
{
    /// <summary>
    /// Values follow declaration order, not size: Medium is 1 while Xxsmall through Xxlarge run
    /// from 2 to 7, so numeric comparison does not rank sizes.
    /// </summary>
    None = 0, Medium, Xxsmall, Xsmall, Small, Large, Xlarge, Xxlarge,
}

public enum LabelFontDesignName
{
    None = 0, Normal, Gray, SmallHeader, Header, Golden, TopMenu, TopBlue, TableCell
}

public enum DaldeRioPaymentSystem
{
    Paypal = 0, Xsolla = 1,
}

public enum TransactionType
{
	ConvertRubies, PurchaseStars, PurchaseLives, PurchasePremium, PurchaseRubies, SpendLife, ReturnLife,
	LifeIncomeByTimer, LifeGift, ConvertRubiesWithBonus, RollbackRubies, BonusIncome, Cheats
}

/// <summary>
/// Numbering starts at 1, so a default MsgType of 0 matches no member.
/// </summary>
public enum MsgType {
    Msg = 1,
    Join = 2,
    MGame = 3,
    GArt = 4,
    LWin = 5,
    CDone = 6,
    UUnlock = 7,
    SUnlock = 8,
    BUnlock = 9
}

public enum WealthType {
    RUBIES = 0, PREMIUM_ACCOUNT = 1, LIVES = 2, BONUS_RUBIES = 3
}

/// <summary>
/// RUBIES = 0 through STARS = 4 by declaration order.
/// </summary>
public enum RewardType {
    RUBIES, GOLD, ITEM, LIFE, STARS
}
