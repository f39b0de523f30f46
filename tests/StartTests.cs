/*
 * Starts the map or a level, reads the screen as text, and checks what shows. It covers level
 * button states on a fresh map and with odd stored wealth, a full board and move count on level 1,
 * and the level selector without a login button. It also covers the popup queue and the daily
 * chained bonus.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MapOpensWithTheFirstLevelCurrentAndTheRestLocked()
    {
        Game.StartMap();

        string screen = Game.Screen();
        Assert.Contains("LevelButtonLoader1-1/Level1/icon [level-map-current]", screen);
        Assert.Contains("LevelButtonLoader1-2/Level2/icon [level-map-locked]", screen);
    }

    [Fact]
    public void MapOpensWhenTheStoredWealthDoesNotDecode()
    {
        // The stored GOLD value is a dotted string, and the map must still open with level 1
        // current.
        Game.StartMap("{\"Resources\":{\"GOLD\":\"1.0.0\"}}");

        Assert.Contains("LevelButtonLoader1-1/Level1/icon [level-map-current]", Game.Screen());
    }

    [Fact]
    public void LevelFromTheDataStartsWithAFullBoardAndItsMoves()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);

        Assert.NotNull(The.gameLogic);
        // Dimension 1 of the cell array is the board's second axis, which has six entries for this
        // level.
        Assert.Equal(6, The.gameLogic.cells.GetLength(1));
        foreach (Cell cell in The.gameLogic.cells) Assert.NotNull(cell.candy);
        Assert.Contains("movesPanel/leftMoves \"25\"", Game.Screen());
    }

    [Fact]
    public void LevelSelectorWithoutALoginButtonStillShowsTheLevel()
    {
        Game.StartMap();
        Host.Run("click Level1");
        DifficultySelector selector = UnityEngine.Object.FindObjectOfType<DifficultySelector>();
        // With the login button removed, SetLevel must still update the label.
        selector.loginButton = null;

        selector.SetLevel(CampaignSetup.Campaigns[Campaign.FirstCampaign].GetLevelByIndex(2));
        Assert.Contains("DifficultySelector/levelLabel \"Level 2\"", Game.Screen());
    }

    [Fact]
    public void AQueuedPopupWaitsUntilTheShownOneCloses()
    {
        Game.StartMap();
        GuiBase.AddPopupQueue(() => GuiBase.ConfirmPopup("First"));
        GuiBase.AddPopupQueue(() => GuiBase.ConfirmPopup("Second"));
        // One second of game time lets the queue show its first popup. The second stays hidden
        // until the first closes.
        Runtime.RunFor(1f);
        Assert.Contains("ConfirmPopup/Header \"First\"", Game.Screen());
        Assert.DoesNotContain("\"Second\"", Game.Screen());

        Host.Run("click ConfirmPopup/CloseButton");
        Runtime.RunFor(1f);
        Assert.Contains("ConfirmPopup/Header \"Second\"", Game.Screen());
        Host.Run("click ConfirmPopup/CloseButton");
    }

    [Fact]
    public void DailyBonusStartsEachChainAtTheFirstRewardAndCountsDaysInUtc()
    {
        Runtime.Reset();
        PlayerPrefs.FilePath = null;
        // Prefs are emptied so the first grant below counts as a first claim.
        PlayerPrefs.DeleteAll();
        var service = new GameObject().AddComponent<IntegrationService>();

        // A first claim, and a claim after a gap of days, both give the first day's reward.
        BonusSetup.GrantChainedBonusIfAvailable(service);
        var holder = new BonusHistoryHolder(null);
        // This records a claim three days ago on chain day 2. The gap restarts the chain, so both
        // granted rewards have day 0.
        holder.AddHistory("chainedBonus", new BonusHistory(DateTime.UtcNow.AddDays(-3), 2));
        Assert.True(BonusSetup.IsBonusAvailable(BonusKind.ChainedBonus, holder));
        BonusSetup.GetBonus(BonusKind.ChainedBonus).Process(service, holder);
        Assert.Equal(new[] { 0, 0 }, service.LoginData.bonuses.ConvertAll(b => b.day));

        // Claimed at midnight UTC today: a player three hours east of UTC is offered nothing more today.
        string tz = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT-3");
        // ClearCachedData makes TimeZoneInfo read the new TZ, and the finally block restores the
        // old value the same way.
        TimeZoneInfo.ClearCachedData();
        try
        {
            holder.AddHistory("chainedBonus", new BonusHistory(DateTime.UtcNow.Date, 1));
            Assert.False(BonusSetup.IsBonusAvailable(BonusKind.ChainedBonus, holder));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
