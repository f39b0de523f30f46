/*
 * Failed-level popup. On start it takes the current level and reports a FailedLevel analytics
 * event. It shows the level number and the text for the stored lost condition, and binds the map
 * and play buttons to the menu and the replay popup.
 */
using System;
using System.Linq;
using UnityEngine;

public class LoseLevelPopup : IngamePopup {
	internal LevelConfig currentLevel;

	public UIButton PlayButton;
	public UIButton ToMapButton;
	public UILabel levelLabel;
	public UILabel failedMissionLabel;

	/// <summary>
	/// Must be set through SetLoseCondition before ManualStart runs, or the default value is used.
	/// </summary>
	private LostCondition lostCondition;

	public void ToMainMenu () {
		Session.LoadMenu ();
	}

	public void Replay () {
		GuiBase.ShowReplayThisLevelPopup (CampaignLevelIndex.ConvertLevelConfig (The.Level));
	}

	public void SetLevel (LevelConfig levelConfig) {
		currentLevel = levelConfig;
		Init ();
	}

	protected override void ManualStart () {
		SetLevel (The.Level);
	}

	void Init () {
		IntegrationService.sendEventHit ("Level Ending", "FailedLevel", 
			currentLevel.Campaign + "_" + (string.Format("{0:00}", currentLevel.Index)), -1);

		levelLabel.text = string.Format (Localization.Get ("LevelFailed"), CampaignLevelIndex.GetLevelNumber (currentLevel.Campaign, currentLevel.Index));
		
		failedMissionLabel.text = currentLevel.GetLostTargetText(lostCondition);

		EventDelegate.Set (ToMapButton.onClick, ToMainMenu);
		EventDelegate.Set (PlayButton.onClick, Replay);

		// While ads are shown, the nextad counter goes 1, 0, 1, 0 on successive losses: it is
		// incremented and reset once it passes 1.
		if (IntegrationService.ShowAds ()) {
			PlayerPrefs.SetInt ("nextad", PlayerPrefs.GetInt ("nextad") + 1);
			if (PlayerPrefs.GetInt ("nextad") > 1) {
				PlayerPrefs.SetInt ("nextad", 0);
			}
		} 
	}

	public void SetLoseCondition (LostCondition newlostCondition) {
		lostCondition = newlostCondition;
	}
}
