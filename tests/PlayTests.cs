using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
    // Level 3 (60 seconds) laid out with no line and a single move: 5 5 with 6 5 (or 5 6) lines up greens.
    static readonly string[] Quiet = {
        "G R Y V O G R", "R Y V O G R Y", "Y V O G R Y V", "V O G R Y V O", "O G R Y V O G", "G R Y V O G R", "R Y V O G R G",
    };

    // Opens level 3 with Quiet, where "ROW:pieces" replace rows: a colour letter (G R Y V O), then - or | for a line
    // candy, * for a bomb; @ is a colour bomb, J a joker.
    static void Start(params string[] rows)
    {
        Game.StartLevel(Campaign.FirstCampaign, 3);
        UnityEngine.Random.seed = 1; // refills are random: a fixed seed keeps each run alike
        string[] board = (string[])Quiet.Clone();
        foreach (string row in rows) board[row[0] - '0'] = row.Substring(2);
        The.gameLogic.Lock();
        for (int r = 0; r < 7; r++)
        {
            string[] w = board[r].Split(' ');
            for (int c = 0; c < 7; c++)
            {
                Cell cell = The.gameLogic.GetCell(c, r);
                string s = w[c];
                ColorKind color = (ColorKind)("GRYVO".IndexOf(s[0]) + 1);
                cell.candy.KillSilent();
                if (s == "@") cell.AddMegaCandy(null, true);
                else if (s == "J") cell.AddJokerCandy();
                else if (s.Length == 1) cell.AddNormalCandy(color);
                else if (s[1] == '*') cell.AddFantikCandy(color, null, true);
                else cell.AddLineCandy(color, s[1] == '-' ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical, null, true);
            }
        }
        The.gameLogic.Unlock();
        Runtime.RunFor(0.5f);
    }

    static CandyObject At(int column, int row)
    {
        return The.gameLogic.GetCell(column, row).candy;
    }

    // The board a row at a time: "." empty, "x" a plain piece, else the special piece's mark (- | * @ J).
    static string Marks()
    {
        return string.Join("/", Enumerable.Range(0, 7).Select(r => string.Concat(Enumerable.Range(0, 7).Select(c =>
        {
            string s = Host.Short(The.gameLogic.GetCell(c, r)).Trim();
            return s == "" ? '.' : "GRYVO".Contains(s) ? 'x' : s[s.Length - 1];
        }))));
    }

    [Fact]
    public void ALineBurnsAndTheBoardRefillsWhileASwapWithoutLineSnapsBack()
    {
        Start();
        string board = Host.Board();
        Host.Run("swap 0 0 1 0");
        Assert.Equal(board, Host.Board());
        Assert.Equal(0, (int)The.gameLogic.moves);

        CandyObject green = At(6, 6);
        Host.Run("swap 5 5 6 5");

        Assert.Equal(1, (int)The.gameLogic.moves);
        Assert.True(green == null);
        foreach (Cell cell in The.gameLogic.cells) Assert.NotNull(cell.candy);
        string screen = Game.Screen();
        Assert.True(int.Parse(Regex.Match(screen, "MyScorePanel/score \"(\\d+)\"").Groups[1].Value) >= 180);
        Assert.Contains("timePanel/timeLeft \"0:5", screen);
    }

    [Fact]
    public void FiveInALineMakesAColourBombThatClearsItsPartnersColour()
    {
        Start("4:O G R R V O G", "5:G R R V R R O");
        Host.Run("swap 3 4 3 5");
        Assert.IsType<UniversalCandy>(At(3, 5));

        ColorKind color = At(2, 5).GetColor();
        var pieces = The.gameLogic.cells.Cast<Cell>().Select(c => c.candy).Where(p => p.GetColor() == color).ToList();
        Host.Run("swap 3 5 2 5");
        Runtime.RunFor(2f);

        Assert.All(pieces, p => Assert.True(p == null));
        Assert.DoesNotContain(The.gameLogic.cells.Cast<Cell>(), c => c.candy is UniversalCandy);
    }

    [Fact]
    public void TheHintPulsesAfterAPauseAndABoardWithNoMoveIsReshuffled()
    {
        Start();
        Host.Run("swap 0 0 1 0"); // a swap that snaps back starts the hint's wait again
        Assert.Equal(Vector3.one, At(5, 5).transform.localScale);
        Runtime.RunFor(3f);
        Assert.NotEqual(Vector3.one, At(5, 5).transform.localScale);

        Start("6:R Y V O G R Y");
        string board = Host.Board();
        Host.Run("swap 0 0 1 0");
        Assert.NotEqual(board, Host.Board());
    }

    [Fact]
    public void ACascadeScoresWithARisingMultiplier()
    {
        // Three oranges burn on row 3, the yellow above falls next to two more: 3 x 60, then 3 x 60 x 2.
        Start("1:R G V O G R Y", "2:Y Y O G R Y V", "3:O O V O Y V O", "4:O Y R Y V O G", "5:G Y Y V O G R", "6:R O V O G R G");
        Host.Run("swap 2 3 3 3");
        Assert.Equal(540, (int)The.gameLogic.score);
    }

    [Fact]
    public void ALongCascadeKeepsItsMultiplierToItsEndAndEveryScoreOfAFrameAtTheCapGetsSeven()
    {
        UnityEngine.Random.seed = 0; // the board and refills the start gives level 3
        Game.StartLevel(Campaign.FirstCampaign, 3);
        Host.Run("swap 4 6 5 6");
        Runtime.RunFor(3f);
        // Seven steps burn 3, 5, 3, 4, 3, 3 and 3 pieces of 60 at x1 .. x7.
        Assert.Equal(60 * (3 * 1 + 5 * 2 + 3 * 3 + 4 * 4 + 3 * 5 + 3 * 6 + 3 * 7), (int)The.gameLogic.score);
    }

    // Gravity is held (GameLogic.LockFall) so that the cells a swap cleared stay empty to be seen.
    [Theory]
    [InlineData("swap 4 3 3 3", "xxxxxxx/xxx.xxx/xxx.xxx/xxx|xxx/xxx.xxx/xxxxxxx/xxxxxxx", "1:R Y V R G R Y", "2:Y V O R R Y V", "3:V O G Y R V O", "4:O G R R V O G")]
    [InlineData("swap 4 4 4 5", "xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/......./xxxxxxx", "4:O G Y V R O G", "5:G O R- R V G R")]
    [InlineData("swap 2 1 2 0", "....xxx/...xxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx", "0:G R* Y R O G R", "1:R Y R O G R Y")]
    [InlineData("swap 3 2 3 3", "xxx.xxx/xxx.xxx/xxx.xxx/......./xxx.xxx/xxx.xxx/xxx.xxx", "2:Y V O G- R Y V", "3:V O G R| Y V O")]
    [InlineData("swap 3 2 3 3", "xx...xx/xx...xx/......./......./......./xx...xx/xx...xx", "2:Y V O G- R Y V", "3:V O G R* Y V O")]
    [InlineData("swap 3 2 3 3", "x.....x/x.....x/x..*..x/x..*..x/x.....x/x.....x/xxxxxxx", "2:Y V O G* R Y V", "3:V O G R* Y V O")]
    [InlineData("swap 3 3 4 3", "xx.xxxx/x.xxxx./.xxxx.x/xxx..xx/xxx.xxx/xx.xxxx/x.xxxxx", "3:V O G @ Y V O")]
    [InlineData("swap 3 3 4 3", "x.xxxx./.xxxx.x/xxxx.xx/xxx.@xx/xx.xxxx/x.xxxx./.xxxx.x", "3:V O G @ R* V O")]
    [InlineData("swap 3 3 4 3", "......./......./......./......./......./......./.......", "3:V O G @ @ V O")]
    public void MatchesAndPairingsClearWhatTheirPiecesSay(string swap, string left, params string[] rows)
    {
        Start(rows);
        The.gameLogic.LockFall();
        TextWriter console = Console.Out, log = new StringWriter();
        Console.SetOut(log);
        Host.Run(swap);
        Console.SetOut(console);
        Assert.Equal(left, Marks());
        Assert.DoesNotContain("[Error]", log.ToString());
    }

    [Fact]
    public void AColourBombSwappedWithALineCandyFiresEveryPieceOfItsColourAsALine()
    {
        Start("3:V O G @ R- V O");
        The.gameLogic.LockFall();
        Host.Run("swap 3 3 4 3");
        Runtime.RunFor(3f);

        for (int r = 0; r < 7; r++)
        {
            for (int c = 0; c < 7; c++)
            {
                if (Quiet[r][2 * c] != 'R') continue;
                Assert.True(Enumerable.Range(0, 7).All(i => At(i, r) == null) || Enumerable.Range(0, 7).All(i => At(c, i) == null));
            }
        }
    }
}
