/*
 * Tests what happens when a level runs out of time, moves or possible moves, and how boosters are
 * bought and cast. Each test seeds Random and opens a first-campaign level through
 * Game.StartLevel. It then drives the game with Host.Run commands (click, wait, swap) and checks
 * the screen text, GameLogic's fields and the progress read back from the save.
 */
using UnityEngine;
using Xunit;

public class LoseBoosterTests
{
    // Opens a first-campaign level with the same board each run.
    static void Start(int index)
    {
        // Set before StartLevel, so the board the level starts with and the pieces that fall in
        // come out alike on every run.
        Random.seed = 1;
        Game.StartLevel(Campaign.FirstCampaign, index);
    }

    /// <summary>
    /// Runs the commands in order and returns the screen text after the last one, so one call both
    /// acts and gives what to assert on.
    /// </summary>
    static string Run(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
        return Game.Screen();
    }

    // Swaps the first neighbours that make a line, as a player would, until no move is left.
    static void PlayOutMoves()
    {
        // Each pass makes one swap: rows are scanned top-down and columns left to right, and the
        // first piece whose right (1,0) or lower (0,1) neighbour it can swap with is taken.
        // GetCell and the swap command take the column first.
        while (The.gameLogic.moves < The.gameLogic.MoveLimit)
        {
            Cell[,] cells = The.gameLogic.cells;
            string swap = null;
            for (int r = 0; r < cells.GetLength(0) && swap == null; r++)
                for (int c = 0; c < cells.GetLength(1) && swap == null; c++)
                    foreach (var d in new[] { (1, 0), (0, 1) })
                    {
                        // The neighbour is checked for null before its piece is read, which covers
                        // a neighbour beyond the last column or row.
                        Cell n = The.gameLogic.GetCell(c + d.Item1, r + d.Item2);
                        CandyObject a = cells[r, c].candy, b = n == null ? null : n.candy;
                        if (swap == null && a != null && b != null && a.CanMove() && b.CanMove() && (a.CanSwap(b) || b.CanSwap(a)))
                            swap = "swap " + c + " " + r + " " + (c + d.Item1) + " " + (r + d.Item2);
                    }
            Host.Run(swap);
        }
        // Gives the last move's cascade time to settle before the caller reads the screen.
        Runtime.RunFor(3f);
    }

    [Fact]
    public void OutOfTimeOffersExtraTimeForRubiesAndRefusingLosesThenReplayPlaysAgain()
    {
        Start(3);

        // Level 3 has 60 seconds, so after 61 the add-time offer is up.
        Assert.Contains("BuySpellPopup/spellIcon [BoosterAddTime]", Run("wait 61"));
        Run("click BuyButton");
        // 75 is the 60 seconds plus the 15 the booster adds.
        Assert.Equal(75, (int)The.gameLogic.TimeLimit);
        Assert.Equal(15, The.IntegrationService.Get(WealthType.RUBIES));
        Assert.Contains("BuySpellPopup/spellIcon [BoosterAddTime]", Run("wait 15"));
        Assert.Contains("LoseLevelPopup/failedMissionLabel \"Time is up!", Run("click BuySpellPopup/CloseButton"));
        Assert.Contains("DifficultySelector/levelLabel \"Level 3\"", Run("click LoseLevelPopup/PlayButton"));
        // The replayed level's clock starts again near zero, so the earlier run's time is not
        // carried over.
        Assert.DoesNotContain("Popup", Run("click DifficultySelector/PlayButton", "wait 4"));
        Assert.True(The.gameLogic.passedTime < 1f);
    }

    [Fact]
    public void BoosterButtonBuysWithRubiesThenCastsAndTheCountIsSaved()
    {
        Start(2);

        Assert.Contains("BuySpellPopup/spellBuy \"Buy for 8 rubies\"", Run("click BoosterMega"));
        string screen = Run("click BuyButton", "click CastButton", "wait 2");
        // The fresh save's 20 rubies less the price of 8 leave 12.
        Assert.Equal(12, The.IntegrationService.Get(WealthType.RUBIES));
        Assert.Contains("BoosterMega/countLabel \"2\"", screen);
        // "@" marks a colour bomb on the board: the cast Mega booster placed one.
        Assert.Contains("   @", Host.Board());
        // LoadProgressRaw reads the save again, so the count is checked as stored and not only in
        // memory.
        Assert.Equal(2, Progress.LoadProgressRaw(string.Empty).GetBoosterCount(SpellKind.Mega));
    }

    // Out of moves: an owned extra-moves booster is offered for casting and adds 5 moves; once used up it is
    // offered for rubies, and refusing loses; the lose popup's map button goes to the map.
    [Fact]
    public void OutOfMovesOffersTheOwnedBoosterThenTheBuyOneThenLoses()
    {
        Start(6);
        Session.Progress.BuyBooster(SpellKind.AddMoves, 1);

        PlayOutMoves();
        Assert.Contains("uiRoot2D/SpellPopup/spellIcon [BoosterAddMoves]", Game.Screen());
        Run("click CastButton");
        // 25 is the level's 20 moves plus the 5 the booster adds.
        Assert.Equal(25, (int)The.gameLogic.MoveLimit);
        Assert.Equal(0, Session.Progress.GetBoosterCount(SpellKind.AddMoves));

        PlayOutMoves();
        Assert.Contains("BuySpellPopup/spellIcon [BoosterAddMoves]", Game.Screen());
        Assert.Contains("failedMissionLabel \"Out of moves!", Run("click BuySpellPopup/CloseButton"));
        Assert.Contains("WorldMap", Run("click ToMapButton", "wait 1"));
    }

    [Fact]
    public void BoardWithNoMoveAfterTheReshufflesLoses()
    {
        Start(1);
        // With every cell caged no piece can move, so no reshuffle can give a move. ResetHintTimer
        // starts the wait after which the game looks for one.
        foreach (Cell cell in The.gameLogic.cells) cell.AddCage();
        The.gameLogic.ResetHintTimer();

        Assert.Contains("LoseLevelPopup/levelLabel \"Level 1 failed\"", Run("wait 3"));
    }

    // Each spell cast from its button does what GameLogic's booster code says, and its count drops by one.
    [Fact]
    public void EachBoosterDoesWhatItsCodeSays()
    {
        Start(3);
        Assert.DoesNotContain("BoosterAddMoves", Game.Screen());
        Cast(SpellKind.AddTime);
        Assert.Equal(75, (int)The.gameLogic.TimeLimit);
        float before = The.gameLogic.passedTime;
        Cast(SpellKind.TimeFreeze, "wait 10");
        // Of the 10 seconds waited, only 5 to 6 reach the level clock; the freeze holds it for the
        // rest.
        Assert.InRange(The.gameLogic.passedTime - before, 5f, 6f);

        Start(2);
        Cast(SpellKind.AddMoves);
        Assert.Equal(30, (int)The.gameLogic.MoveLimit);
        string board = Host.Board();
        Cast(SpellKind.Shuffle, "wait 2");
        Assert.NotEqual(board, Host.Board());
        Cast(SpellKind.Joker, "wait 0.1");
        // The joker may take some frames to appear, so up to 50 frames are stepped before the
        // board is read.
        for (int i = 0; i < 50 && !Host.Board().Contains("J"); i++) Runtime.Frame();
        Assert.Contains("   J", Host.Board());
        Runtime.RunFor(2f);
        Cast(SpellKind.Killer, "wait 2");
        CandyObject victim = The.gameLogic.GetCell(2, 5).candy;
        // With Killer cast, this swap destroys the piece at column 2, row 5 instead of making a
        // move, so the move count stays 0.
        Run("swap 2 5 2 4");
        Assert.True(victim == null);
        Assert.Equal(0, (int)The.gameLogic.moves);
    }

    /// <summary>
    /// Buys exactly one booster of the kind, casts it from its button and checks that the saved
    /// count is back to zero.
    /// </summary>
    static void Cast(SpellKind kind, string wait = "wait 1")
    {
        Session.Progress.BuyBooster(kind, 1);
        Run("click Booster" + kind, "click CastButton", wait);
        Assert.Equal(0, Progress.LoadProgressRaw(string.Empty).GetBoosterCount(kind));
    }
}
