/*
 * Shows the level's short target text; EndGame makes the game logic lose with the ManualLost
 * condition.
 */
using UnityEngine;

public class QuitMissionPopup : IngamePopup {
	public UILabel text;
	public void EndGame () {
		The.gameLogic.Lose(LostCondition.ManualLost);
	}

	public void SetText () {
        text.text = The.Level.GetShortTargetText ();
	}
}
