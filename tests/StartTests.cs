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
        Game.StartMap("{\"Resources\":{\"GOLD\":\"1.0.0\"}}");

        Assert.Contains("LevelButtonLoader1-1/Level1/icon [level-map-current]", Game.Screen());
    }

    [Fact]
    public void LevelFromTheDataStartsWithAFullBoardAndItsMoves()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);

        Assert.NotNull(The.gameLogic);
        Assert.Equal(6, The.gameLogic.cells.GetLength(1));
        foreach (Cell cell in The.gameLogic.cells) Assert.NotNull(cell.candy);
        Assert.Contains("movesPanel/leftMoves \"25\"", Game.Screen());
    }
}
