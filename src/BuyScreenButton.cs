/*
 * Configures one row of the ruby-pack purchase list. Init stores the item type and places the row
 * by its index. It fills the amount, bonus, price and currency-icon labels from IntegrationService
 * lookups, then picks which bonus label and which dialog highlight to show. SetAction wires the
 * row's click to a callback that receives the stored item type, so Init must run first for the
 * click to report the right pack.
 */
using System;
using UnityEngine;

public class BuyScreenButton : MonoBehaviour {
	/// <summary>
	/// Set by Init and read by the click handler that SetAction builds.
	/// </summary>
	ItemType currentItemType;
	public UILabel additionalBonusLabel;
	public UILabel BonusLabelName;
	public UISprite paymentIcon;
	public GameObject dialogBlue;
	public GameObject dialogRed;
	public UILabel productLabel;
	public Transform bonusButton;
	public UILabel bonusLabel;
	public UILabel priceLabel;

	public void Init(ItemType itemType, int ii, float lowestRatio,int total) {
		currentItemType = itemType;
		
		// Starts fully transparent; BuyScreenNew fades it in later.
		gameObject.GetComponent<UIPanel>().alpha = 0;
		// Centres the rows around y = 0, 90 units apart: with total 3, indices 0, 1 and 2 give y =
		// 90, 0 and -90.
		transform.localPosition = new Vector3(0, -(ii-(total-1)/2f)*90, 0);

		string price = The.IntegrationService.GetItemPrice(currentItemType);
		int golds = IntegrationService.GetItemBaseValue(currentItemType);
		float cost = The.IntegrationService.GetItemPriceFloat(currentItemType);
		int bonus = IntegrationService.GetItemBonusValue(currentItemType);
		// Falls back to the numeric price when the formatted price string is empty.
		if (price == string.Empty) {
			price = cost.ToString();
		}
		if (bonus > 0) {
			NGUITools.SetActive(bonusButton.gameObject, true);

			productLabel.text = golds + " [gold]";
			bonusLabel.text = "+" + bonus + " [gold]";
		} else {
			NGUITools.SetActive(bonusButton.gameObject, false);

			productLabel.text = golds + " [gold]";
		}
		
		print ("godl ? " + golds);

		priceLabel.text = price;

		string currency = string.Empty;
		if (IntegrationService.IntegrationServiceExists()) {
			currency = The.IntegrationService.GetPartnerCurrencyIcon();
		}
		
		SdUtils.SetSpriteName(paymentIcon.gameObject, currency);

		if (additionalBonusLabel != null && BonusLabelName!= null) {
            
			// The ad-related label shows only when ads are on, the pack has at least 100 gold and
			// the noads preference is not 1; otherwise the plain name label shows.
			if (!IntegrationService.ShowAds() || golds < 100 || PlayerPrefs.GetInt("noads") == 1) {
				NGUITools.SetActive(additionalBonusLabel.gameObject, false);
				NGUITools.SetActive(BonusLabelName.gameObject, true);
			} else {
				NGUITools.SetActive(additionalBonusLabel.gameObject, true);
				NGUITools.SetActive(BonusLabelName.gameObject, false);
			}
		}

        if (currentItemType == ItemType.purchase_120_rubies)
        {
            NGUITools.SetActive(dialogBlue, true);
        }
        else
        {
            NGUITools.SetActive(dialogBlue, false);
        }

        // The last row always gets the red dialog and loses the blue one, even for the 120-ruby
        // pack.
        if (total - 1 == ii)
        {
            NGUITools.SetActive(dialogBlue, false);
            NGUITools.SetActive(dialogRed, true);
        }
        else
        {
            NGUITools.SetActive(dialogRed, false);
        }
	}

	public void SetAction(Action<ItemType> action) {
		// Assigning onClick replaces any earlier click handler on this object.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
			action(currentItemType);
		};
	}
}
