/*
 * Covers the options buttons, saving and the map counters. It tests quitting a level, and progress
 * and language surviving a restart on the same save. It also tests that a save edited by hand is
 * refused, the sound, music, fullscreen, screenshot and exit buttons, and the ruby and VIP
 * counters. Restart clears Session and reloads scene 0 but keeps PlayerPrefs, as a new start of
 * the program would.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void QuitFromTheOptionsLosesTheLevelAndTheMapComesBack()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);

        Host.Run("click exitButton");
        // 500 points is level 1's target score.
        Assert.Contains("QuitMissionPopup/text \"Score 500 points.\"", Game.Screen());
        Host.Run("click EndGameButton");
        Assert.Contains("failedMissionLabel \"You left the level.", Game.Screen());
        Host.Run("click ToMapButton");
        Runtime.RunFor(1f);
        // Compared with == rather than Assert.Null, because a destroyed Unity object equals null
        // only through Unity's overloaded ==.
        Assert.True(The.gameLogic == null);
        Assert.Contains("Level1/icon [level-map-current]", Game.Screen());
    }

    [Fact]
    public void ProgressIsLoadedOnTheNextStartAndASaveChangedByHandIsRefused()
    {
        Game.StartLevel(Campaign.FirstCampaign, 1);
        // Makes up to 25 matching swaps until the win popup shows; the ten seconds after let the
        // win sequence finish and the progress be saved.
        for (int i = 0; i < 25 && !Game.Screen().Contains("WinLevelPopup"); i++) Host.Run(AMatch());
        Runtime.RunFor(10f);

        Restart();
        string screen = Game.Screen();
        Assert.Contains("Level1/icon [level-map-done]", screen);
        Assert.Contains("Level2/icon [level-map-current]", screen);
        // 25 is the fresh save's 20 rubies plus 2 for the win and 3 for the first win.
        Assert.Contains("RubyCounter/labelSmall \"25\"", screen);

        string key = Progress.SaveFileData("");
        // Putting a 9 in front of the saved MaxScores changes the stored data. The next start then
        // shows level 2 locked again, so the edited progress was not taken.
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key).Replace("\"MaxScores\":", "\"MaxScores\":9"));
        Restart();
        Assert.Contains("Level2/icon [level-map-locked]", Game.Screen());
    }

    [Fact]
    public void LanguageButtonTurnsTheGameRussianAndTheChoiceIsKept()
    {
        Game.StartMap();

        Host.Run("click smallLanguageButton");
        Host.Run("click Level1");
        string screen = Game.Screen();
        Assert.Contains("smallLanguageButton/icon [Russian]", screen);
        Assert.Contains("Logo <LogoRussian>", screen);
        Assert.Contains("levelLabel \"Уровень 1\"", screen);
        Restart();
        Assert.Contains("Logo <LogoRussian>", Game.Screen());

        // A saved language that names no language of the game falls back to the first allowed one.
        PlayerPrefs.SetString("Language", "German");
        Restart();
        Assert.Contains("Logo <LogoEnglish>", Game.Screen());
    }

    [Fact]
    public void OptionsSwitchSoundAndMusicKeptToggleFullscreenTakeAScreenshotAndExit()
    {
        Game.StartMap();
        // Screenshots already in the folder are counted first, so the check below looks only for
        // the one new file.
        int shots = Directory.GetFiles(".", "Screenshot_*.png").Length;

        Host.Run("click musicToggleButton");
        Host.Run("click soundToggleButton");
        Host.Run("click fullscreenButton");
        Host.Run("click screenshotButton");
        Assert.True(Screen.fullScreen);
        Assert.Equal(shots + 1, Directory.GetFiles(".", "Screenshot_*.png").Length);
        Restart();
        string screen = Game.Screen();
        Assert.Contains("musicToggleButton [music-off]", screen);
        Assert.Contains("soundToggleButton [sound-off]", screen);
        Assert.Contains("fullscreenButton [minimize]", screen);
        Host.Run("click exitButton");
        // The exit button on the map asks the program to quit, which the runtime records in
        // QuitRequested.
        Assert.True(Runtime.QuitRequested);

        // The engine world is shared by every test, so the quit flag, fullscreen and screenshot
        // files are put back for the tests that follow.
        Runtime.QuitRequested = false;
        Screen.fullScreen = false;
        foreach (string file in Directory.GetFiles(".", "Screenshot_*.png")) File.Delete(file);
    }

    [Fact]
    public void RubyCounterOpensTheCompleteMissionsNoticeAndVipShowsWithoutGiftCounter()
    {
        Game.StartMap();

        Assert.Contains("PremiumAccountCounter/labelSmall \"VIP\"", Game.Screen());
        // Nopay supports no friends, so the gift counter hides itself.
        Assert.DoesNotContain("GiftCounter", Game.Screen());
        Host.Run("click RubyCounter/Button");
        // A fresh save starts with 20 rubies.
        Assert.Contains("ConfirmPopup/Header \"Win levels to earn rubies. You have: 20\"", Game.Screen());
    }

    // The program started again on the same save.
    static void Restart()
    {
        // PlayerPrefs is left alone here, so the next start reads the same save.
        Session.Progress = null;
        Session.CurrentLevel = null;
        Scenes.Load(0);
        Runtime.RunFor(1f);
    }

    // A swap of two neighbours that makes a line of three, as a player finds one.
    static string AMatch()
    {
        Cell[,] cells = The.gameLogic.cells;
        int rows = cells.GetLength(0), columns = cells.GetLength(1);
        // A copy of the board holding only plain pieces' colours; special pieces and empty cells
        // stay null, so they never count toward a line.
        var g = new ColorKind?[rows, columns];
        foreach (Cell cell in cells) if (cell.candy is NormalCandy) g[cell.row, cell.column] = cell.candy.GetColor();
        ColorKind? At(int r, int c) => r >= 0 && c >= 0 && r < rows && c < columns ? g[r, c] : null;
        // Counts how many cells in a row, stepping by (dr, dc) from r, c, have the same colour as
        // that cell.
        int Run(int r, int c, int dr, int dc) { int n = 0; while (At(r + dr * (n + 1), c + dc * (n + 1)) == g[r, c]) n++; return n; }
        // Two or more same-coloured neighbours across, or two or more up and down, make a line of
        // three or more.
        bool Line(int r, int c) => Run(r, c, 0, 1) + Run(r, c, 0, -1) >= 2 || Run(r, c, 1, 0) + Run(r, c, -1, 0) >= 2;
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < columns; c++)
                for (int d = 0; d < 2; d++)
                {
                    // For d 0 the partner is the right neighbour, for d 1 the one below: r, c = 2,
                    // 3 gives 2, 4, then 3, 3.
                    int r2 = r + d, c2 = c + 1 - d;
                    // Empty cells, special pieces and two pieces of one colour are skipped, since
                    // swapping those cannot make a new line.
                    if (At(r, c) == null || At(r2, c2) == null || g[r, c] == g[r2, c2]) continue;
                    (g[r, c], g[r2, c2]) = (g[r2, c2], g[r, c]);
                    bool line = Line(r, c) || Line(r2, c2);
                    (g[r, c], g[r2, c2]) = (g[r2, c2], g[r, c]);
                    if (line) return "swap " + c + " " + r + " " + c2 + " " + r2;
                }
        // With no match found, waiting a second lets the caller's loop try again.
        return "wait 1";
    }
}
