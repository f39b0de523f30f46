/// <summary>
/// Mutable feature flags and item prices for a partner; GlobalSetup.EnableDeveloper overrides four
/// of these flags on the current partner's instance.
/// </summary>
class PartnerConfig
{
	public DictionaryFixed<ItemType, ItemPrice> Prices = new DictionaryFixed<ItemType, ItemPrice>();

	public int AddMonsterLevelBySpentRubies = 500;

	public bool ProfilesEnabled;

	public ShareImageSize ShareImageSize = ShareImageSize.Small;

	public bool KeyOptionsEnabled = false;

	public bool FullMultiplayer = false;

	/// <summary>
	/// Independent of FullMultiplayer; both can be set at once, and EnableDeveloper clears this
	/// flag while it sets FullMultiplayer.
	/// </summary>
	public bool MultiplayerDisabled = false;

	public bool ChatDisabled = false;

	public bool RealMoneyPurchaseDisabled = false;

	public bool AuthDisabled = false;

	public bool CanLoginWithFb = false;

	public bool CanLoginWithOk = false;

	public bool CanLoginWithGoogle = false;

	public bool IsFriendsSupported = false;

	public bool CanShare = false;

	public bool AutoShare = false;

	public string PartnerShareIcon = string.Empty;

	public bool EnabledLeaderboards = false;

	public string PartnerCurrencyIcon = string.Empty;
}
