/*
 * Clicking invite asks IntegrationService to invite friends and closes the popup.
 */
using UnityEngine;

public class GiftNotSentInvitePopup : IngamePopup {
	public UIButton inviteButton;

	protected override void ManualStart () {
		UIEventListener.Get(inviteButton.gameObject).onClick = delegate (GameObject a) {
			The.IntegrationService.InviteFriends ();
			Close ();
		};
	}
}
