/// <summary>
/// A reward is a type and an amount. Process credits RUBIES and LIFE to IntegrationService as
/// BonusIncome and does nothing for other types, such as GOLD.
/// </summary>
public class Reward {
    public RewardType rewardType;
    public int amount;

    public Reward() {
    }

    public Reward(RewardType rewardType, int amount) {
        this.rewardType = rewardType;
        this.amount = amount;
    }

    public void Process(IntegrationService integrationService) {
        switch (rewardType) {
            case RewardType.RUBIES:
                integrationService.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
                break;
            case RewardType.LIFE:
                integrationService.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
                break;
        }
    }
}

public class RubiesReward : Reward {
    public RubiesReward(int amount) {
        rewardType = RewardType.RUBIES;
        this.amount = amount;
    }

    /// <summary>
    /// Hides rather than overrides, so through a Reward reference the base BonusIncome path runs.
    /// This version uses The.IntegrationService and ignores its argument.
    /// </summary>
    new public void Process(IntegrationService integrationService) {
        The.IntegrationService.Add(WealthType.RUBIES, amount, TransactionType.PurchaseRubies);
    }
}
