/*
 * Pre-level popup. SetLevel stores a LevelConfig, fills the level number, target texts, best score
 * and stars, and binds Play to load that level through Session. SyncLoginPanel shows the login
 * buttons, friend scores or minimap, depending on whether login is possible and whether friends
 * are supported. It is also given to the login buttons as their callback so the panel refreshes.
 * The leaderboard button is updated only when CanLogin returns false.
 */
using System;
using System.Linq;
using UnityEngine;

public class DifficultySelector : IngamePopup {
	internal LevelConfig currentLevel;

	public UIButton PlayButton;
	public UIButton LeaderBoardsButton;
	public UILabel levelLabel;
	public UILabel targetLabel;
	public UILabel missionLabel;
	public UILabel scoreBestLabel;
	public Minimap minimap;
	public FriendsScores friendScores;
	public LoginButtons loginButton;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;

	void LoadLevel () {
		// The level is stored on Session before the load call, which takes no arguments.
		Session.CurrentLevel = currentLevel;
		Session.LoadCurrentGameLevelOrComix ();
	}

	public void SetLevel (LevelConfig levelConfig) {
		currentLevel = levelConfig;
		Init ();
	}

	void Init () {
		SyncLoginPanel ();
		if (loginButton != null) {
			loginButton.callback = SyncLoginPanel;
		} else {
			Debug.LogError ("LoginButtons not found for this popup!");
		}

		levelLabel.text = string.Format (Localization.Get ("LevelName"), CampaignLevelIndex.GetLevelNumber (currentLevel.Campaign, currentLevel.Index));
		targetLabel.text = currentLevel.GetTargetText ();
		missionLabel.text = currentLevel.GetFullTargetText ();
		int levelBest = Session.GetPlayer ().GetLevelScores (currentLevel.Campaign, currentLevel.Index);
		// A best score of 0 or less shows no score text.
		if (levelBest > 0) {
			scoreBestLabel.text = string.Format (Localization.Get ("YourScoreBest"), levelBest);
		} else {
			scoreBestLabel.text = string.Empty;
		}

		currentLevel.SetStarsActive (levelBest, star1, star2, star3);

		// Set replaces any earlier Play handler, so calling SetLevel again does not stack loads.
		EventDelegate.Set (PlayButton.onClick, LoadLevel);
	}

	void SyncLoginPanel () {
		// While login is possible and login buttons exist, they replace friend scores and the
		// minimap; otherwise the minimap shows the level.
		if (The.IntegrationService.CanLogin ()) {
			if (loginButton != null) {
				if (friendScores != null) NGUITools.SetActive (friendScores.gameObject, false);
				NGUITools.SetActive (loginButton.gameObject, true);
				NGUITools.SetActive (minimap.gameObject, false);
			} else if (minimap != null) {
				minimap.SetLevelConfig (currentLevel);
			}
		} else {
			if (The.IntegrationService.IsFriendsSupported ()) {
				if (friendScores != null) NGUITools.SetActive (friendScores.gameObject, true);
				if (loginButton != null) NGUITools.SetActive (loginButton.gameObject, false);
				// The minimap is visible only when there is no friend-score panel.
				NGUITools.SetActive (minimap.gameObject, friendScores == null);

				if (friendScores != null) {
					friendScores.SetLevelConfig (currentLevel);
				}else if (minimap != null) {
					minimap.SetLevelConfig (currentLevel);
				}
			} else {
				
				if (friendScores != null) NGUITools.SetActive (friendScores.gameObject, false);
				if (loginButton != null) NGUITools.SetActive (loginButton.gameObject, false);
				NGUITools.SetActive (minimap.gameObject, true);
				if (minimap != null) {
					minimap.SetLevelConfig (currentLevel);
				}
			}
            // The leaderboard button is shown and bound only when leaderboards are enabled; Set
            // replaces any earlier binding.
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
	}

    void OpenLeaderboards()
    {
        The.IntegrationService.ShowLeaderboard(currentLevel.Campaign, currentLevel.Index);
    }
}
