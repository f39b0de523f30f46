/*
 * Offers to refill lives. SetMissingLives works out how many lives are short of RubySetup.MaxLives
 * and how many rubies that costs, fills the labels, and re-runs itself when the lives timer ends.
 * ManualStart wires the life button to convert rubies into lives, opening the payment window if
 * that fails. The VIP button starts a premium-account purchase and closes the popup.
 */
using System;
using UnityEngine;

public class LifePopup : IngamePopup {
	public UISprite ArtifactIcon;
	public UILabel PopupName;
	public UILabel PopupDescr;
	public UIButton LiveButton;
	public UILabel liveButtonLabel;
	public UILabel livePanelLabel;
	public UIButton VipButton;
	public UILabel vipButtonLabel;
	public ResourcesListenerSmall LivesListener;

	int missingLives;
	int neededRuby;

	internal void SetMissingLives () {
		missingLives = RubySetup.MaxLives - The.IntegrationService.Get (WealthType.LIVES);
		// Re-registering on each call keeps the counts current after each timer end.
		LivesListener.onTimerEnd = SetMissingLives;
		// Rounded up: 3 missing lives at a ratio of 1.5 cost 5 rubies.
		neededRuby = (int)Mathf.Ceil (missingLives * RubySetup.LifeToRubyRatio);

		if (The.IntegrationService.Get (WealthType.LIVES) > 0) {
			PopupName.text = string.Format(Localization.Get("LivesLeft"), The.IntegrationService.Get(WealthType.LIVES));
			PopupDescr.text = Localization.Get("LivesLeftAddMore");
			NGUITools.SetActive (LivesListener.gameObject, true);
		} else {
			PopupName.text = Localization.Get("NoLives");
			PopupDescr.text = Localization.Get("NoLivesAddMore");
			NGUITools.SetActive (LivesListener.gameObject, true);
		}

		liveButtonLabel.text = string.Format (Localization.Get ("BuyLifeForRuby"), missingLives, neededRuby);
		livePanelLabel.text = "+" + missingLives + " [life]";
		vipButtonLabel.text = string.Format (Localization.Get ("BuyVipForRuby"), The.IntegrationService.GetItemPrice (ItemType.premium_account));
	}

	protected override void ManualStart () {
		UIEventListener.Get(LiveButton.gameObject).onClick = delegate (GameObject a) {
			// Balances are notified only after a successful conversion; a missing service or a
			// failed conversion opens payment instead.
			if (IntegrationService.IntegrationServiceExists () && The.IntegrationService.ConvertRubiesToLives (neededRuby)) {
				Session.Progress.NotifyGoldAndRubies();
				Close ();
			} else {
				GuiBase.OpenPaymentWindow();
			}
		};

		UIEventListener.Get(VipButton.gameObject).onClick = delegate (GameObject a) {
			The.IntegrationService.PaymentService.Purchase (ItemType.premium_account);
			Close ();
		};
	}
}
