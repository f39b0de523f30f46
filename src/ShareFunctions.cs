/*
 * Builds ShareObject values for three shareable events: level up, win and daily or other bonuses.
 * Each factory fills a DictionaryFixed of named text values and builds an image address from a
 * folder that GetImageFolder picks. The image file name comes from the player's highest unlocked
 * campaign or from the bonus data. Each result is tagged with a ShareActionTypes value.
 */
using UnityEngine;
public static class ShareFunctions
{
    private static string GetImageFolder()
    {
        ShareImageSize sizeImage = PartnerSetup.CurrentPartnerConfig.ShareImageSize;
        Language lang = LanguageConfig.CurrentLanguage;

        // Any size other than Standart keeps this folder whatever the language.
        string urlPath = "wallImages50x50/";

        if (sizeImage == ShareImageSize.Standart)
        {
            // Only English and Russian have their own subfolders, and every other language falls
            // back to English. The enum's ToString names the folder, so English gives
            // "wallImages/English/".
            switch (lang)
            {
                case Language.English:
                case Language.Russian:
                    urlPath = "wallImages/" + lang + "/";
                    break;
                default:
                    urlPath = "wallImages/" + Language.English + "/";
                    break;
            }
        }

        return "http://images.example/public/images/" + urlPath;
    }

    public static ShareObject GetShareObjectLevelUp(int level)
    {
        DictionaryFixed<string, string> arr = new DictionaryFixed<string, string>();
        arr.Add("level", level.ToString());
        // The picture depends on the highest unlocked campaign, not on the level number. A
        // campaign value C gives "LevelUp/LevelUpC.png".
        string img = GetImageFolder() + "LevelUp/LevelUp" + Session.GetPlayer().GetMaxUnlockedCampaign() + ".png";
        return new ShareObject(ShareActionTypes.LevelUp, img, arr){currentHeroLevel = level};
    }

    public static ShareObject GetShareObjectWin(int starsCount, DifficultyLevel difficultyLevel)
    {
        DictionaryFixed<string, string> arr = new DictionaryFixed<string, string>();
        arr.Add("levelNumber", The.Level.Index.ToString());
        arr.Add("difficultyLevel", Localization.Get(difficultyLevel.ToString()));
        arr.Add("starCount", Utils.Multiply("*", starsCount));

        // With no integration info, the localized monster kind is used as the display name.
        var myinfo = The.IntegrationService.GetMyInfo();
        if (myinfo != null)
        {
            arr.Add("username", myinfo.name);
        }
        else
        {
            arr.Add("username", Localization.Get(Session.GetMyMonsterKind().ToString()));
        }

        Campaign defaultCampaign = Session.GetPlayer().GetMaxUnlockedCampaign();
        // There is one image per campaign and star count, so campaign C with 3 stars gives
        // "Win/C_3.png".
        string img = GetImageFolder() + "Win/" + defaultCampaign + "_" + starsCount + ".png";

        return new ShareObject(ShareActionTypes.Win, img, arr){CurrentLevelIndex = The.Level.Index};
    }

    public static ShareObject GetShareObjectBonus(BonusResponse bonus)
    {
        DictionaryFixed<string, string> arr = new DictionaryFixed<string, string>();

        string img = GetImageFolder() + "Bonus/" + bonus.rewardType + ".png";
        // The stored day is zero-based and is shown one-based, so day 0 appears as "1".
        arr.Add("day", (bonus.day + 1).ToString());
        // Countable rewards show the amount with the localized reward name. ITEM shows the
        // localized item name and swaps the image for its artifact picture. Any other reward type
        // leaves bonusAmount unset and keeps the Bonus image.
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
            case RewardType.GOLD:
            case RewardType.LIFE:
            case RewardType.STARS:
                arr.Add("bonusAmount", bonus.amount + " " + Localization.Get(bonus.rewardType.ToString()));
                break;
            case RewardType.ITEM:
                arr.Add("bonusAmount", Localization.Get(bonus.name));
                img = GetImageFolder() + "Artifact/" + bonus.name + ".png";
                break;
            default:

                break;
        }

        // A bonus type not listed here falls through to the null return, so callers must expect
        // null.
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                return new ShareObject(ShareActionTypes.BonusDaily, img, arr);
            case BonusType.REFERRAL:
                return new ShareObject(ShareActionTypes.BonusReferral, img, arr);
            case BonusType.PER_DAY:
                return new ShareObject( ShareActionTypes.BonusPerDay, img, arr);
            case BonusType.ONE_TIME:
                return new ShareObject(ShareActionTypes.BonusOneTime, img, arr);
            case BonusType.VIP:
                return new ShareObject( ShareActionTypes.BonusVip, img, arr);
        }

        return null;
    }
}
