using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 6 and 7: goals reach their end and a win is paid, kept and unlocks what follows. Goals are driven through
// the game's own calls (a piece's Kill as a match does, a neighbour hit, AddScore) instead of long swap sequences.
public class GoalTests
{
    static Cell[] Cells => The.gameLogic.cells.Cast<Cell>().ToArray();
    static bool Won => Game.Screen().Contains("WinLevelPopup/levelLabel");
    static int Rubies => The.IntegrationService.Get(WealthType.RUBIES);
    static int Lines(string part) => Game.Screen().Split('\n').Count(l => l.Contains(part));

    // The win sequence fires every left move as a line candy, one at a time, before the popup opens.
    static bool WaitWin()
    {
        for (int i = 0; i < 90 && !Won; i++) Runtime.RunFor(1f);
        return Won;
    }

    static void Kill(System.Func<Cell, bool> which)
    {
        foreach (Cell c in Cells.Where(c => c.candy != null && which(c))) c.candy.Kill();
        Runtime.RunFor(1.5f);
    }

    // Burns the pieces chosen; with none of them on the board, the top row, so that new pieces come.
    static void Burn(System.Func<Cell, bool> which)
    {
        bool any = Cells.Any(c => c.candy != null && which(c));
        Kill(c => any ? which(c) : c.row == 0);
    }

    // One round of what the level's goal asks for; true once the goal is met.
    static bool Play()
    {
        GameLogic game = The.gameLogic;
        switch (The.Level.WinCondition)
        {
            case WinCondition.Scores:
                Score(The.Level.TargetScore);
                return true;
            case WinCondition.DestroyAllJelly:
                foreach (Cell c in Cells.Where(c => c.content != null)) if (c.candy != null) c.candy.Kill(); else c.OnNeighbourKilled();
                Runtime.RunFor(1.5f);
                return game.TotalNoOfJellies <= 0;
            case WinCondition.DestroyAllChocolate:
                foreach (Cell c in Cells.Where(c => c.chocolate != null)) c.OnNeighbourKilled();
                return game.TotalNoOfChocolate <= 0;
            case WinCondition.CollectTargetItems:
                // Clears the way under each harvest piece to the collectors.
                Burn(c => !(c.candy is HarvestCandy) && c.row > 0 && game.cells[c.row - 1, c.column].candy is HarvestCandy);
                break;
            case WinCondition.ShowTargetItems:
                // As the win sequence makes its line candies: the piece goes, a line candy of its colour comes.
                Cell cell = Cells.First(c => c.candy is NormalCandy);
                cell.candy.Kill();
                cell.AddLineCandy(The.Level.TargetCandies[0].Color, LineCandyOrientation.Horizontal);
                break;
            default:
                Burn(c => The.Level.FitTarget(c.candy, null));
                break;
        }
        return The.Level.TargetCandies.All(t => t.Count <= 0);
    }

    [Fact]
    public void TargetPiecesCountTheHudPanelDownBreakTheirCagesAndWinTheLevel()
    {
        Game.StartLevel(Campaign.FirstCampaign, 2);
        string hud = Game.Screen();
        Assert.Contains("destroyTargetItemsPanel/targetItemPrefab/count \"12\"", hud);
        Assert.DoesNotContain("scoresPanel", hud);
        Assert.DoesNotContain("destroyAllJellyPanel", hud);
        Cell[] caged = Cells.Where(c => c.cage).ToArray();
        int reds = Cells.Count(c => c.candy is NormalCandy && c.candy.GetColor() == ColorKind.Red1);

        Kill(c => c.cage || c.candy is NormalCandy && c.candy.GetColor() == ColorKind.Red1);

        Assert.NotEmpty(caged);
        Assert.All(caged, c => Assert.False(c.cage));
        int left = The.Level.TargetCandies[0].Count;
        Assert.True(left <= 12 - reds);
        Assert.Contains("targetItemPrefab/count \"" + System.Math.Max(0, left) + "\"", Game.Screen());
        for (int i = 0; i < 20 && !Play(); i++) { }
        Assert.True(WaitWin());
        Assert.Equal(2, Lines("targetItemPrefab/count \"0\""));
    }

    // Each WinCondition is won at its goal's end and not before; a time-limited score level only once the time is out.
    [Theory]
    [InlineData(3, "scoresPanel/score \"1000/1000\"")]
    [InlineData(4, "destroyAllJellyPanel/leftJellies \"Jelly left: 0\"")]
    [InlineData(5, "collectTargetItemsPanel/targetItemPrefab/count \"0\"")]
    [InlineData(6, "showTargetItemsPanel/targetItemPrefab/count \"0\"")]
    [InlineData(7, "destroyAllChocolatePanel/leftChockolate \"Chocolate left: 0\"")]
    public void EachGoalWinsAtItsEnd(int level, string hudAtEnd)
    {
        Game.StartLevel(Campaign.FirstCampaign, level);
        bool done = false;
        for (int i = 0; i < 30 && !done; i++)
        {
            Assert.False(Won);
            done = Play();
        }
        Runtime.Frame();
        Assert.True(done);
        Assert.Contains(hudAtEnd, Game.Screen());
        if (The.Level.IsTimeLimit)
        {
            Runtime.RunFor(20f);
            Assert.False(Won);
        }
        Assert.True(WaitWin());
    }

    // A double jelly is peeled to a jelly by the piece burned on it (still one jelly to go); creme has no piece
    // and goes by a neighbour's burn.
    [Fact]
    public void ADoubleJellyPeelsToAJellyAndCremeGoesByANeighboursBurn()
    {
        Game.StartLevel(Campaign.FirstCampaign, 4);
        Cell jelly2 = Cells.Single(c => c.content is Jelly2), creme = Cells.First(c => c.content is Creme);
        int jellies = The.gameLogic.TotalNoOfJellies;

        jelly2.OnCandyKilled();

        Assert.IsType<Jelly>(jelly2.content);
        Assert.Equal(jellies, The.gameLogic.TotalNoOfJellies);
        creme.OnNeighbourKilled();
        Assert.Null(creme.content);
        Assert.Equal(jellies - 1, The.gameLogic.TotalNoOfJellies);
    }

    // Chocolate eats a neighbouring piece after a move that burned none of it, and not after one that did.
    [Fact]
    public void ChocolateSpreadsOnlyAfterAMoveThatBurnedNoneOfIt()
    {
        Game.StartLevel(Campaign.FirstCampaign, 7);
        Chocolate.CheckChocolate();
        int chocolate = The.gameLogic.TotalNoOfChocolate;

        Chocolate.CheckChocolate();
        Assert.Equal(chocolate + 1, The.gameLogic.TotalNoOfChocolate);
        Cells.First(c => c.chocolate != null).OnNeighbourKilled();
        Chocolate.CheckChocolate();

        Assert.Equal(chocolate, The.gameLogic.TotalNoOfChocolate);
    }

    // The rule judges a move once its cascade has settled: these two moves burn no chocolate, so it spreads twice.
    [Fact]
    public void ChocolateIsJudgedAfterTheWholeCascade()
    {
        // A burn left on record by an earlier test's level (the record is static) would hold back the first spread.
        typeof(Chocolate).GetField("anyChocolateKilled", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Random.seed = 0; // the board and refills the start gives level 7
        Game.StartLevel(Campaign.FirstCampaign, 7);
        Host.Run("swap 5 5 6 5");
        Host.Run("wait 5");
        Assert.Equal(5, The.gameLogic.TotalNoOfChocolate);
        Host.Run("swap 1 0 1 1");
        Host.Run("wait 5");
        Assert.Equal(6, The.gameLogic.TotalNoOfChocolate);
    }

    static void Score(int points)
    {
        The.gameLogic.AddScoreNoMult(points, The.gameLogic.gameObject, ColorKind.Random);
    }

    [Fact]
    public void AWinFiresTheLeftMovesPaysRubiesAndItsPopupLeadsOnAndBackToTheMap()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);
        int rubies = Rubies;

        Score(500);

        Assert.True(WaitWin());
        string screen = Game.Screen();
        int score = The.gameLogic.score;
        // The 25 left moves became line candies and fired, adding to the score.
        Assert.True(score > 500);
        Assert.Contains("movesPanel/leftMoves \"0\"", screen);
        Assert.Contains("scoreBestLabel \"Best score: " + score + "\"", screen);
        Assert.Contains("\"Rubies for the win: +2\"", screen);
        Assert.Contains("\"Rubies for the first win: +3\"", screen);
        Assert.Equal(rubies + 5, Rubies);
        WinLevelPopup popup = (WinLevelPopup)Object.FindObjectsOfType(typeof(WinLevelPopup)).Single();
        Assert.All(new[] { popup.star1, popup.star2, popup.star3 }, s => Assert.Equal(1f, s.color.a));
        Host.Run("click WinLevelPopup/NextButton");
        Assert.Contains("DifficultySelector/levelLabel \"Level 2\"", Game.Screen());
        Host.Run("click WinLevelPopup/PlayButton");
        Assert.Contains("DifficultySelector/levelLabel \"Level 1\"", Game.Screen());
        Host.Run("click WinLevelPopup/QuitButton");
        Host.Run("click ConfirmButton");
        screen = Game.Screen();
        Assert.Contains("LevelButtonLoader1-1/Level1/icon [level-map-done]", screen);
        Assert.Contains("LevelButtonLoader1-1/Level1/starsDone [star-map-3]", screen);
        Assert.Contains("LevelButtonLoader1-2/Level2/icon [level-map-current]", screen);
        Assert.Contains("LevelButtonLoader1-3/Level3/icon [level-map-locked]", screen);
    }

    [Fact]
    public void AReplayWithALowerScoreKeepsTheBestAndPaysOnlyTheEveryWinReward()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);
        Score(100000);
        WaitWin();
        int best = The.gameLogic.score, rubies = Rubies;

        Host.Run("click WinLevelPopup/PlayButton");
        Host.Run("click DifficultySelector/PlayButton");
        Runtime.RunFor(4f);
        Score(500);

        Assert.True(WaitWin());
        Assert.True(The.gameLogic.score < best);
        Assert.Contains("scoreBestLabel \"Best score: " + best + "\"", Game.Screen());
        Assert.DoesNotContain("first win", Game.Screen());
        Assert.Equal(rubies + 2, Rubies);
    }

    // Target 500: the second star at 1.25 times it, the third at 1.5 times; the level button, the saved level
    // and the win popup agree.
    [Theory]
    [InlineData(499, 0)]
    [InlineData(500, 1)]
    [InlineData(625, 2)]
    [InlineData(750, 3)]
    public void StarsFollowTheScore(int score, int stars)
    {
        Game.StartMap();
        LevelConfig level = CampaignSetup.Campaigns[Campaign.FirstCampaign].GetLevelByIndex(1);
        Session.Progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1] = new LevelProgress(score);
        UISprite[] sprites = Enumerable.Range(0, 4).Select(i => new GameObject().AddComponent<UISprite>()).ToArray();

        LevelConfig.SetStarsActive(level, sprites[0]);
        ((GameObject)Object.Instantiate(level.gameObject)).GetComponent<LevelConfig>().SetStarsActive(score, sprites[1], sprites[2], sprites[3]);

        Assert.Equal(stars, level.GetStars());
        Assert.Equal("star-map-" + stars, sprites[0].spriteName);
        Assert.Equal(stars, sprites.Skip(1).Count(s => s.color.a == 1f));
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(8, true)]
    [InlineData(8, false)]
    public void AWinUnlocksTheNextLevelAndAfterTheLastOfACompletedCampaignTheNextCampaign(int index, bool levelsBeforeDone)
    {
        Game.StartMap();
        Progress progress = Session.Progress;
        CampaignConfig first = CampaignSetup.Campaigns[Campaign.FirstCampaign];
        The.Level = first.GetLevelByIndex(index);
        // Unlocking a level counts every level before it as done.
        if (levelsBeforeDone) progress.UnlockLevel(The.Level);

        progress.SetLevelCompleted(Campaign.FirstCampaign, index, 100);

        Assert.True(progress.IsLevelCompleted(The.Level));
        if (index < 8)
        {
            Assert.True(progress.IsLevelUnlocked(first.GetLevelByIndex(index + 1)));
            Assert.False(progress.IsLevelUnlocked(first.GetLevelByIndex(index + 2)));
        }
        bool next = index == 8 && levelsBeforeDone;
        Assert.Equal(next, progress.IsCampaignUnlocked(Campaign.SecondCampaign));
        Assert.Equal(next, progress.IsLevelUnlocked(CampaignSetup.Campaigns[Campaign.SecondCampaign].GetLevelByIndex(1)));
        Assert.False(progress.IsCampaignUnlocked(Campaign.ThirdCampaign));
    }
}
