/*
 * Offers the premium account for purchase: SetText fills the button label with the item price. A
 * click starts the purchase and closes the popup at once, without waiting for the result.
 */
using UnityEngine;

public class VipPopup : IngamePopup
{
    public UIButton VipButton;
    public UILabel vipButtonLabel;
    internal void SetText()
    {
        vipButtonLabel.text = string.Format(Localization.Get("BuyVipForRuby"), The.IntegrationService.GetItemPrice(ItemType.premium_account));
    }

    protected override void ManualStart()
    {
        UIEventListener.Get(VipButton.gameObject).onClick = (a) =>
                                                                {
                                                                    The.IntegrationService.PaymentService.Purchase(ItemType.premium_account);
                                                                    Close();
                                                                };
    }
}
