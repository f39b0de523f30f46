/*
 * Three-choice popup. Init sets the texts and stores the Yes, No and Close actions, and also sets
 * the close action as the base popup's onClose. Yes and No run their own action, then clear
 * onClose before closing, so the close action does not run as well.
 */
using System;
using UnityEngine;

public class RateGamePopup : IngamePopup {
	public UILabel Header;

	public UIButton YesButton;
	public UILabel YesLabel;
	internal Action YesAction;

	public UIButton NoButton;
	public UILabel NoLabel;
	internal Action NoAction;

	public UILabel CloseLabel;
	internal Action CloseAction;

	public void Init (string headerText, string yesText, string noText, string closeText, Action yesAction, Action noAction, Action closeAction) {
		Header.text = headerText;

		YesLabel.text = yesText;
		YesAction = yesAction;
		NoAction = noAction;

		NoLabel.text = noText;

		CloseAction = closeAction;
		CloseLabel.text = closeText;
		// Closing without Yes or No still runs the close action through onClose.
		onClose = closeAction;
	}

	protected override void ManualStart () {
		UIEventListener.Get(NoButton.gameObject).onClick = delegate (GameObject a) {
			if (NoAction != null) {
				NoAction ();
			}
			onClose = null;
			Close ();
		};
		UIEventListener.Get(YesButton.gameObject).onClick = delegate (GameObject a) {
			if (YesAction != null) {
				YesAction ();
			}
			onClose = null;
			Close ();
		};
	}
}
