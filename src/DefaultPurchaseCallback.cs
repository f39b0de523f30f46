/*
 * Applies a completed purchase to local state. A premium account sets the "noads" pref, grants
 * premium, adds premium bonuses, shows the gifts popup and saves. Any other item adds amountAdded
 * rubies and saves; balance is not read.
 */
using UnityEngine;

public static class DefaultPurchaseCallback
{
    public static void PurchaseMade(ItemType type, int balance, int amountAdded)
    {
        switch (type)
        {
            case ItemType.premium_account:
                PlayerPrefs.SetInt("noads", 1);
                The.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                The.IntegrationService.LoginData.bonuses.AddRange(BonusSetup.ProcessAndGetPremiumBonuses());
                The.IntegrationService.ShowGiftsAndBonusesPopup(null);
                The.IntegrationService.SaveCurrentState(string.Empty);
                break;
            default:
                The.IntegrationService.Add(WealthType.RUBIES, amountAdded,TransactionType.PurchaseRubies);
                The.IntegrationService.SaveCurrentState(string.Empty);
                break;
        }
    }
}
