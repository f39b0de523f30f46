/*
 * Offers a booster spell for sale. SetSpellKind must run first: it stores the kind and fills the
 * icon, name, description, pack count and price. Buy then spends the ruby price through
 * IntegrationService. On a successful spend, or a failed one in a Campaign game, the booster pack
 * is granted and the popup either opens the spell popup or closes; otherwise the payment window
 * opens.
 */
using UnityEngine;

public class BuySpellPopup : IngamePopup {
	public UILabel spellName;
	public UILabel spellDescr;
	public UISprite spellIcon;
	public UILabel spellCount;
	public UILabel spellBuy;
	SpellKind spellKind;
	/// <summary>
	/// When true, a granted purchase opens the spell popup and hands it Close as its callback.
	/// </summary>
	internal bool castDialogAfterBuy;

	public void Buy () {
		if (IntegrationService.IntegrationServiceExists ()) {
			// The price spent and the count granted both come from RubySetup for the stored kind.
			if (The.IntegrationService.Consume (WealthType.RUBIES, RubySetup.GetBoosterPrice (spellKind), TransactionType.ConvertRubies)) {
				Session.Progress.BuyBooster (spellKind, RubySetup.GetBoosterCount (spellKind));
				if (castDialogAfterBuy) {
					GuiBase.ShowSpellPopup (spellKind, Close);
				} else {
					Close ();
				}
			} else {
				// Outside Campaign a failed spend grants nothing and sends the player to payment.
				if (Session.GameKind == GameKind.Campaign) {
					Session.Progress.BuyBooster (spellKind, RubySetup.GetBoosterCount (spellKind));
					if (castDialogAfterBuy) {
						GuiBase.ShowSpellPopup (spellKind, Close);
					} else {
						Close ();
					}
				} else {
					GuiBase.OpenPaymentWindow ();
				}
			}
		} else {
			GuiBase.ConfirmPopup ("Integration service failed!");
		}
	}

	public void SetSpellKind (SpellKind newSpellKind) {
		spellKind = newSpellKind;
		spellIcon.spriteName = "Booster" + spellKind;
		spellName.text = LanguageUtils.GetUnits (1, spellKind.ToString ());
		UIUtils.Localize (spellDescr, spellKind + "Descr");

		int spellCnt = RubySetup.GetBoosterCount (spellKind);
		spellCount.text = string.Format (Localization.Get ("BuySpellCount"), spellCnt, LanguageUtils.GetUnits (spellCnt, spellKind.ToString ()));

		int spellCost = RubySetup.GetBoosterPrice (spellKind);
		spellBuy.text = string.Format (Localization.Get ("BuySpellPrice"), spellCost, Localization.Get ("Gold"));
	}
}
