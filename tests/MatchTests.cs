using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    // Starts, as the game starts a level, a level built from rows of colour letters (G R Y V O B, J a joker), with
    // the random refill seeded so the pieces that fall in are the same every run.
    static GameLogic Play(params string[] rows)
    {
        LevelConfig level = Runtime.NewTemplate("TestLevel").AddComponent<LevelConfig>();
        level.Campaign = Campaign.FirstCampaign;
        level.Index = 1;
        level.numberOfColumns = rows[0].Length;
        level.numberOfRows = rows.Length;
        level.MoveLimit = 20;
        level.WinCondition = WinCondition.Scores;
        level.TargetScore = 100000;
        level.TargetCandies = new List<ItemCount>();
        level.ItemGenerator = new List<ItemGeneratorConfig>();
        level.columnStructures = Enumerable.Range(0, level.numberOfColumns).Select(c => new ColumnStructure {
            cells = rows.Select(r => new CellConfig { isAvalable = true, startItem = r[c] == 'J' ? ItemKind.Joker : ItemKind.Normal,
                startColor = System.Enum.GetValues<ColorKind>().FirstOrDefault(k => k != ColorKind.Random && k.ToString()[0] == r[c]) }).ToList()
        }).ToList();
        Game.StartMap();
        Random.seed = 0;
        Session.CurrentLevel = level;
        Session.LoadCurrentGameLevelOrComix();
        Runtime.RunFor(5f);
        return The.gameLogic;
    }

    [Fact]
    public void ThreeInALineBurnsAndScoresAndASwapThatMakesNothingIsRefused()
    {
        GameLogic game = Play("GRYVO", "RYVOG", "YVOGR", "GGYGR", "RYVOB");
        Cell[,] cells = game.cells;
        CandyObject g = cells[0, 0].candy, r = cells[0, 1].candy, y = cells[3, 2].candy;
        CandyObject[] line = { cells[3, 0].candy, cells[3, 1].candy, cells[3, 3].candy };

        Host.Run("swap 0 0 1 0");
        Assert.Same(g, cells[0, 0].candy);
        Assert.Same(r, cells[0, 1].candy);
        Assert.Equal(0, (int)game.moves);

        Host.Run("swap 2 3 3 3");
        Assert.All(line, piece => Assert.True(piece.killed));
        Assert.Same(y, cells[3, 3].candy);
        Assert.Equal(180, (int)game.score);
        Assert.Contains("movesPanel/leftMoves \"19\"", Game.Screen());
    }

    [Fact]
    public void JokerMakesALineWithAnyColour()
    {
        GameLogic game = Play("GRYVO", "RYVOB", "YJBVR", "GVGRB", "RYBOR");

        Host.Run("swap 1 2 1 3");
        Assert.Equal(180, (int)game.score);
        Assert.DoesNotContain(game.cells.Cast<Cell>(), cell => cell.candy is JokerCandy);
    }

    [Theory]
    [InlineData("GRYVO,RYVOG,YVGBR,GGYGB,RYVOR", "G-")] // four across: a green line candy clearing its row
    [InlineData("GRYVO,RYGOV,YVGBR,GGYGB,RYBOR", "G*")] // an L: a green bomb
    [InlineData("GRYVO,RYVOB,YVGBR,GGYGG,RYVOR", "@")]  // five: a colour bomb
    public void LongerLinesAndCornersLeaveASpecialPieceWhereTheMoveEnded(string rows, string piece)
    {
        GameLogic game = Play(rows.Split(','));

        Host.Run(piece == "G*" ? "swap 2 3 3 3" : "swap 2 3 2 2");
        Assert.Equal(piece, Host.Short(game.cells[3, 2]).Trim());
    }
}
