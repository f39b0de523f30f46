/*
 * Builds some progress, saves it both with and without encryption, and checks that each load
 * returns the same score, unlock and booster count. It then sends the saved text through the
 * server load path with its stored hash and tampers with it twice. A changed score fails the hash
 * check. A coded value copied into another entry, with a recomputed hash, loads as zero boosters
 * and sets PintHelper.WasHacked.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ProgressComesBackFromItsSaveAndAHandEditedSaveIsRefused()
    {
        Game.StartMap();
        Progress progress = Session.Progress;
        LevelConfig level3 = CampaignSetup.Campaigns[Campaign.FirstCampaign].GetLevelByIndex(3);
        progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1] = new LevelProgress(1234);
        progress.UnlockLevel(level3);
        progress.BuyBooster(SpellKind.Joker, 3);
        // These are the keys under which the save text and its hash are stored, read back below so
        // the stored copy can be edited.
        string dataKey = Progress.SaveFileData(string.Empty), hashKey = Progress.SaveFileHash(string.Empty);
        foreach (bool encrypt in new[] { true, false })
        {
            GlobalSetup.EncryptSave = encrypt;
            Session.SaveProgress();
            // The flag is cleared before each load so the assertion below sees only what this load
            // raised.
            PintHelper.WasHacked = false;
            Progress back = Progress.LoadProgressRaw(string.Empty);
            Assert.Equal(1234, back.GetLevelScores(Campaign.FirstCampaign, 1));
            Assert.Equal(1, (int)back.UnlockedLevels[level3.Name]);
            Assert.Equal(3, (int)back.GetCampaignProgress(Campaign.FirstCampaign).maxUnlockedLevelIndex);
            Assert.Equal(3, back.GetBoosterCount(SpellKind.Joker));
            Assert.False(PintHelper.WasHacked);
        }
        string text = PlayerPrefs.GetString(dataKey), hash = PlayerPrefs.GetString(hashKey);

        // A save from the server is checked against the hash it comes with, as a local one is.
        Assert.Equal(1234, Progress.LoadProgressFromBytes(hash, Utils.UTF8GetBytes(text)).GetLevelScores(Campaign.FirstCampaign, 1));
        Assert.Throws<InvalidSaveException>(() => Progress.LoadProgressFromBytes(hash, Utils.UTF8GetBytes(text.Replace("1234", "9999"))));

        // A changed score no longer matches the stored hash.
        PlayerPrefs.SetString(dataKey, text.Replace("1234", "9999"));
        Assert.Equal("CorruptedSaveFile", Assert.Throws<InvalidSaveException>(() => Progress.LoadProgressRaw(string.Empty)).error);

        // With the hash made to fit, a coded value moved from another entry still does not pass.
        string moved = Regex.Match(text, "\"FirstCampaign03\":(\"[^\"]*\")").Groups[1].Value;
        string edited = Regex.Replace(text, "\"Joker\":\"[^\"]*\"", "\"Joker\":" + moved);
        PlayerPrefs.SetString(dataKey, edited);
        PlayerPrefs.SetString(hashKey, Encryption.HashString(edited));
        PintHelper.WasHacked = false;
        Assert.Equal(0, Progress.LoadProgressRaw(string.Empty).GetBoosterCount(SpellKind.Joker));
        Assert.True(PintHelper.WasHacked);
        // Cleared so the raised flag does not carry into later tests.
        PintHelper.WasHacked = false;
    }
}
