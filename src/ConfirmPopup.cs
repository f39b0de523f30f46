/*
 * Generic confirmation popup. Init sets the header and button texts and stores the action;
 * clicking confirm closes the popup and then runs that action.
 */
using System;
using UnityEngine;

public class ConfirmPopup : IngamePopup {
	public UILabel Header;

	public UIButton ConfirmButton;
	public UILabel ConfirmLabel;
	internal Action onConfirm;

	internal void Init (string headerText, string buttonText, Action confirmAction) {
		Header.text = headerText;

		ConfirmLabel.text = buttonText;
		onConfirm = confirmAction;
		// With no button text or no action, the confirm button is hidden and the close button
		// moves to x = 0, keeping its y.
		if (string.IsNullOrEmpty (buttonText) || confirmAction == null) {
			NGUITools.SetActive (ConfirmButton.gameObject, false);
			CloseButton.transform.localPosition = new Vector2 (0, CloseButton.transform.localPosition.y);
		}
	}

	protected override void ManualStart () {
		UIEventListener.Get(ConfirmButton.gameObject).onClick = delegate (GameObject a) {
			Close ();
			if (onConfirm != null) {
				onConfirm ();
			}
		};
	}
}
