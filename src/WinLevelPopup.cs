/*
 * Fills the level-complete popup when it starts: ManualStart passes The.Level to SetLevel, whose
 * Init sets the labels, star sprites, button handlers, share and leaderboard visibility, and an ad
 * counter. Replay and Next both open the replay-level popup, for this level or the next one. Every
 * button action also calls CheckRate.
 */
using System;
using System.Linq;
using UnityEngine;

public class WinLevelPopup : IngamePopup
{
    internal LevelConfig currentLevel;

    public UIButton PlayButton;
    public UIButton NextButton;
    public UIButton QuitButton;
    public UIButton ShareButton;

    public UIButton LeaderBoardsButton;

    public UILabel levelLabel;
    public UILabel scoreLabel;
    public UILabel scoreBestLabel;
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    private void Replay()
    {
        GuiBase.ShowReplayThisLevelPopup(CampaignLevelIndex.ConvertLevelConfig(The.Level));
        The.IntegrationService.CheckRate();
    }

    private void NextLevel()
    {
        GuiBase.ShowReplayThisLevelPopup(CampaignLevelIndex.GetNextLevelConfig(The.Level));
        The.IntegrationService.CheckRate();
    }

    public void SetLevel(LevelConfig levelConfig)
    {
        currentLevel = levelConfig;
        Init();
    }

    protected override void ManualStart()
    {
        SetLevel(The.Level);
    }

    public void QuitGame()
    {

        Debug.Log("QuitGame");

        // Closing and returning to the menu happen only on confirmation, but CheckRate below runs
        // as soon as the dialog is shown.
        GuiBase.ConfirmPopup(Localization.Get("AreYouSureExitMainMenuDescr"), Localization.Get("AreYouSureExitButton"),
            () =>
                {
                    Close();
                    Session.LoadMenu();
                }, null);

        The.IntegrationService.CheckRate();
    }

    private void Init()
    {

        // The analytics label pads the index to two digits; for example, index 7 becomes "_07"
        // after the campaign name.
        IntegrationService.sendEventHit("Level Ending", "CompletedLevel", currentLevel.Campaign + "_" + string.Format("{0:00}", currentLevel.Index), -1);

        levelLabel.text = string.Format(Localization.Get("LevelCompleted"),
                                        CampaignLevelIndex.GetLevelNumber(currentLevel.Campaign, currentLevel.Index));
        scoreLabel.text = The.gameLogic.score.ToString();
        // The best-score line and the stars use the stored score, not this run's score; a stored
        // value of 0 or less leaves the best line empty.
        int prevScore = Session.GetPlayer().GetLevelScores(currentLevel.Campaign, currentLevel.Index);
        if (prevScore > 0)
        {
            scoreBestLabel.text = string.Format(Localization.Get("YourScoreBest"), prevScore);
        }
        else
        {
            scoreBestLabel.text = string.Empty;
        }
        currentLevel.SetStarsActive(prevScore, star1, star2, star3);

        if (The.IntegrationService.CanShare())
        {
            EventDelegate.Set(ShareButton.onClick, Share);
        }
        else
        {
            NGUITools.SetActive(ShareButton.gameObject, false);
        }

        // Auto share posts the win without user action, whether or not the share button is shown.
        if (The.IntegrationService.AutoShare())
        {
            The.IntegrationService.ShareWin(currentLevel.GetStars(), DifficultyLevel.Normal, true);
        }

        if (LeaderBoardsButton != null)
        {
            if (The.IntegrationService.EnabledLeaderboards())
            {
                NGUITools.SetActive(LeaderBoardsButton.gameObject, true);
                EventDelegate.Set(LeaderBoardsButton.onClick, OpenLeaderboards);
            }
            else
            {
                NGUITools.SetActive(LeaderBoardsButton.gameObject, false);
            }
        }
        else
        {
            Debug.LogError("LeaderBoardsButton not found!");
        }

        EventDelegate.Set(PlayButton.onClick, Replay);
        EventDelegate.Set(NextButton.onClick, NextLevel);
        EventDelegate.Set(QuitButton.onClick, QuitGame);
        QuitButton.enabled = true;

        // The nextad counter alternates: from 0 it becomes 1, and from 1 it reaches 2 and is reset
        // to 0, so it reads 1 after every other win.
        if (IntegrationService.ShowAds())
        {

            PlayerPrefs.SetInt("nextad", PlayerPrefs.GetInt("nextad") + 1);
            if (PlayerPrefs.GetInt("nextad") > 1)
            {
                PlayerPrefs.SetInt("nextad", 0);

            }

        }
    }

    private void OpenLeaderboards()
    {
        The.IntegrationService.ShowLeaderboard(currentLevel.Campaign, currentLevel.Index);
        The.IntegrationService.CheckRate();
    }

    private void Share()
    {
        The.IntegrationService.ShareWin(currentLevel.GetStars(), DifficultyLevel.Normal, false);
        The.IntegrationService.CheckRate();
    }
}
