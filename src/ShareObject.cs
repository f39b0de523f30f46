/*
 * Builds the texts and links for one share post from an action type and a key/value table of
 * substitution values. The constructor reads the player's highest unlocked campaign and stores the
 * table as JSON text. It then fills the title, message and button label through three lookup
 * methods. Each lookup gathers localized candidate strings for the action and passes them to
 * GetRandomText, which picks one at random and replaces $key$ placeholders with values from the
 * table. Both link fields take the same partner URL from the integration service.
 */
using Boomlagoon.JSON;
using UnityEngine;
public class ShareObject
{
    public string title;
    public string message;
    public string imageHref;
    public string imageUrl;
    public string imageText;

    public string actionHref;
    public string actionText;

    public string json;
    /// <summary>
    /// Keeps the enum's default value when no player session exists. The text lookups still compare
    /// against it, so campaign-specific variants are then picked only if the default equals that
    /// campaign.
    /// </summary>
    internal Campaign currentCampaign;
    internal int CurrentLevelIndex;
    internal int currentHeroLevel;
 
    public ShareActionTypes type;
    /// <summary>
    /// Substitution table kept so that GetArrData can read single values after construction.
    /// </summary>
    private DictionaryFixed<string, string> arr;
    public ShareObject(ShareActionTypes action, string imageUrl, DictionaryFixed<string, string> arr)
    {
        // Without a player the campaign is not read, and construction still goes ahead.
        Progress player = Session.GetPlayer();
        if (player != null)
        {
            currentCampaign = player.GetMaxUnlockedCampaign();
        }
        this.arr = arr;
        // The table is serialized once here and kept only as text in the json field.
        var json = new JsonObject(arr);
        
        this.json = json.ToString();
        // Title and image text come from separate calls. GetShareImageTitle yields at most one
        // candidate per action, so both fields end up with the same string.
        this.title = GetShareImageTitle(action, currentCampaign, arr);
        this.message = GetShareText(action, currentCampaign, arr);
        this.imageUrl = imageUrl;
        this.imageText = GetShareImageTitle(action, currentCampaign, arr);

        this.actionText = GetShareButtonText(action, currentCampaign, arr);

        this.imageHref = The.IntegrationService.GetPartnerUrl();
        // The image link and the action link share one value.
        this.actionHref = The.IntegrationService.GetPartnerUrl();
        this.type = action;
    }

    public string GetArrData(string key)
    {
        return arr[key];
    }

    /// <summary>
    /// Collects every localized variant for the action so that one can be drawn at random. An
    /// action with no case leaves the list empty, which makes GetRandomText log a warning and
    /// return an empty string.
    /// </summary>
    private static string GetShareText(ShareActionTypes action, Campaign campaign, DictionaryFixed<string, string> jsonVar)
    {
        System.Collections.Generic.List<string> titles = new System.Collections.Generic.List<string>();
        switch (action)
        {
            case ShareActionTypes.BonusDaily:
                titles.Add(Localization.Get("shareBonusTypePER_DAY_CHAINED"));
                break;
            case ShareActionTypes.BonusReferral:
                titles.Add(Localization.Get("shareBonusTypeREFERRAL"));
                break;
            case ShareActionTypes.BonusPerDay:
                titles.Add(Localization.Get("shareBonusTypePER_DAY"));
                break;
            case ShareActionTypes.BonusOneTime:
                titles.Add(Localization.Get("shareBonusTypeONE_TIME"));
                break;
            case ShareActionTypes.BonusVip:
                titles.Add(Localization.Get("shareBonusTypeVIP"));
                break;

            case ShareActionTypes.CollectArtifact:
                titles.Add(Localization.Get("shareCollectArtifact01"));
                titles.Add(Localization.Get("shareCollectArtifact02"));
                titles.Add(Localization.Get("shareCollectArtifact03"));
                titles.Add(Localization.Get("shareCollectArtifact04"));
                break;

            case ShareActionTypes.UnlockSpell:
                titles.Add(Localization.Get("shareUnlockSpell01"));
                titles.Add(Localization.Get("shareUnlockSpell02"));
                titles.Add(Localization.Get("shareUnlockSpell03"));
                titles.Add(Localization.Get("shareUnlockSpell04"));

                break;

            case ShareActionTypes.UnlockMonster:
                titles.Add(Localization.Get("shareUnlockMonster01"));

                titles.Add(Localization.Get("shareUnlockMonster02"));
                titles.Add(Localization.Get("shareUnlockMonster03"));
                titles.Add(Localization.Get("shareUnlockMonster04"));
                titles.Add(Localization.Get("shareUnlockMonster05"));
                // The second campaign adds a sixth candidate, so each of the six variants has a 1
                // in 6 chance instead of 1 in 5.
                if (campaign == Campaign.SecondCampaign)
                {
                    titles.Add(Localization.Get("shareUnlockMonsterNature01"));
                }

                break;
            case ShareActionTypes.UnlockBuilding:
                titles.Add(Localization.Get("shareUnlockBuilding01"));
                titles.Add(Localization.Get("shareUnlockBuilding02"));
                titles.Add(Localization.Get("shareUnlockBuilding03"));
                titles.Add(Localization.Get("shareUnlockBuilding04"));
                break;
            case ShareActionTypes.UpgradeMonster:
                titles.Add(Localization.Get("shareUpgradeMonster01"));
                break;
            case ShareActionTypes.UpgradeSpell:
                titles.Add(Localization.Get("shareUpgradeSpell01"));
                break;
            case ShareActionTypes.UpgradeBuilding:
                titles.Add(Localization.Get("shareUpgradeBuilding01"));
                break;
            case ShareActionTypes.LevelUp:
                titles.Add(Localization.Get("shareLevelUp01"));
                titles.Add(Localization.Get("shareLevelUp02"));
                titles.Add(Localization.Get("shareLevelUp03"));
                // The first campaign adds two Human variants, which raises the pool from three to
                // five candidates.
                if (campaign == Campaign.FirstCampaign)
                {
                    titles.Add(Localization.Get("shareLevelUpHuman01"));
                    titles.Add(Localization.Get("shareLevelUpHuman02"));
                }
                break;
            case ShareActionTypes.Win:
                // The key is formed by appending the campaign's enum name, so each campaign needs
                // its own localization entry.
                titles.Add(Localization.Get("shareButtonWin" + campaign));
                break;
        }

        return GetRandomText(titles, jsonVar);
    }

    /// <summary>
    /// Each action maps to a single title candidate. Win returns an empty title directly, before
    /// GetRandomText, so no warning is logged for it.
    /// </summary>
    private static string GetShareImageTitle(ShareActionTypes action, Campaign campaign, DictionaryFixed<string, string> jsonVar)
    {
        System.Collections.Generic.List<string> titles = new System.Collections.Generic.List<string>();
        switch (action)
        {
            case ShareActionTypes.BonusDaily:
            case ShareActionTypes.BonusReferral:
            case ShareActionTypes.BonusPerDay:
            case ShareActionTypes.BonusOneTime:
            case ShareActionTypes.BonusVip:
                titles.Add(Localization.Get("shareTitleBonus"));
                break;
            case ShareActionTypes.CollectArtifact:
                titles.Add(Localization.Get("shareTitleCollectArtifact01"));
                break;
            case ShareActionTypes.UnlockMonster:
                titles.Add(Localization.Get("shareTitleUnlockMonster01"));
                break;
            case ShareActionTypes.UnlockSpell:
                titles.Add(Localization.Get("shareTitleUnlockSpell01"));
                break;
            case ShareActionTypes.UnlockBuilding:
                titles.Add(Localization.Get("shareTitleUnlockBuilding01"));
                break;
            case ShareActionTypes.UpgradeMonster:
                titles.Add(Localization.Get("shareTitleUpgradeMonster01"));
                break;
            case ShareActionTypes.UpgradeSpell:
                titles.Add(Localization.Get("shareTitleUpgradeSpell01"));
                break;
            case ShareActionTypes.UpgradeBuilding:
                titles.Add(Localization.Get("shareTitleUpgradeBuilding01"));
                break;
            case ShareActionTypes.LevelUp:
                titles.Add(Localization.Get("shareTitleLevelUp01"));
                break;
            case ShareActionTypes.Win:
                return string.Empty;
        }

        return GetRandomText(titles, jsonVar);
    }

    /// <summary>
    /// Picks the share button label. Every bonus type shares one label, and Win asks the viewer to
    /// join the game rather than naming an achievement.
    /// </summary>
    private static string GetShareButtonText(ShareActionTypes action, Campaign campaign, DictionaryFixed<string, string> jsonVar)
    {
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        switch (action)
        {
            case ShareActionTypes.BonusDaily:
            case ShareActionTypes.BonusReferral:
            case ShareActionTypes.BonusPerDay:
            case ShareActionTypes.BonusOneTime:
            case ShareActionTypes.BonusVip:
                names.Add(Localization.Get("shareButtonBonus"));

                break;
            case ShareActionTypes.CollectArtifact:
                names.Add(Localization.Get("shareButtonCollectArtifact01"));
                break;
            case ShareActionTypes.UnlockMonster:
                names.Add(Localization.Get("shareButtonUnlockMonster01"));
                break;
            case ShareActionTypes.UnlockSpell:
                names.Add(Localization.Get("shareButtonUnlockSpell01"));

                break;
            case ShareActionTypes.UnlockBuilding:
                names.Add(Localization.Get("shareButtonUnlockBuilding01"));
                break;
            case ShareActionTypes.UpgradeMonster:
                names.Add(Localization.Get("shareButtonUpgradeMonster01"));
                break;
            case ShareActionTypes.UpgradeSpell:
                names.Add(Localization.Get("shareButtonUpgradeSpell01"));
                break;
            case ShareActionTypes.UpgradeBuilding:
                names.Add(Localization.Get("shareButtonUpgradeBuilding01"));
                break;
            case ShareActionTypes.LevelUp:
                names.Add(Localization.Get("shareButtonLevelUp01"));
                break;
            case ShareActionTypes.Win:
                names.Add(Localization.Get("shareButtonJoinTheGame"));
                break;
        }

        return GetRandomText(names, jsonVar);
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so the index lies in
    /// 0..Count-1. With four candidates, Range(0, 4) yields 0 to 3. Placeholders with no matching
    /// key in the table stay in the text unchanged.
    /// </summary>
    private static string GetRandomText(System.Collections.Generic.List<string> arr, DictionaryFixed<string, string> jsonVar)
    {
        string word = string.Empty;

        if (arr.Count > 0)
        {
            word = arr[UnityEngine.Random.Range(0, arr.Count)];
            // Pairs are applied one after another to the running string. If an inserted value
            // itself contains a $key$ pattern for a later pair, that pattern is replaced too. For
            // example, with level = 5, "Reached $level$" becomes "Reached 5".
            foreach (var pair in jsonVar)
            {
                word = word.Replace("$" + pair.Key + "$", pair.Value);
            }
        }
        else
        {
            // An empty candidate list skips substitution and returns an empty string, so callers
            // receive "" rather than null.
            Debug.LogWarning("Share text not found");
        }

        return word;
    }
}
