/*
 * Shows a mission text and closes itself through a SetTimeout of 3000.
 */
using UnityEngine;

public class MissionPopup : IngamePopup {
	public UILabel text;

	public void SetText (string targetText) {
		text.text = targetText;
		UIUtils.SetTimeout (Close, 3000);
	}
}
