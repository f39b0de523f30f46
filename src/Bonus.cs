/*
 * Defines the bonus kinds that BonusSetup grants. Each kind carries an id and a type tag, answers
 * one of two reward lookups, and on Process credits its reward, queues a BonusResponse into the
 * login data and shows the gifts popup, or does both. ChainedBonus picks its reward from the
 * consecutive-use count stored in BonusHistoryHolder; the other two kinds hold a single reward.
 */
using System.Collections.Generic;
using System;
using Debug = UnityEngine.Debug;

[Serializable]
public abstract class Bonus {
    public string bonusId;
    public BonusType bonusType;

    public abstract Reward GetReward();

    /// <summary>
    /// Only ChainedBonus answers this overload; VipBonus returns null here, which makes
    /// BonusSetup.GetAsBonusResponse throw.
    /// </summary>
    public abstract Reward GetReward(int day);

    public abstract void Process(IntegrationService integrationService, BonusHistoryHolder historyHolder);
}

[Serializable]
public class ChainedBonus : Bonus {
    /**
     * Those rewards are granted by default based on day of chained use
     */
    public List<Reward> rewards;

    /// <summary>
    /// Length of the chain; a stored count at or above it makes Process pick day 0 again.
    /// </summary>
    public int days;

    public ChainedBonus(string bonusId, List<Reward> rewards, int days) {
        bonusType = BonusType.PER_DAY_CHAINED;
        this.bonusId = bonusId;
        this.rewards = rewards;
        this.days = days;
    }

    public override Reward GetReward() {
        return null;
    }

    public override Reward GetReward(int day) {
        return rewards[day];
    }

    public override void Process(IntegrationService integrationService, BonusHistoryHolder historyHolder) {
        // The stored count is the reward index, so a count of 3 picks rewards[3]. A missing
        // history, a count of 0, or a count not below days all fall back to index 0.
        int day = 0;
        BonusHistory history = historyHolder.GetHistory(bonusId);
        if (history != null) {
            if (history.chainedUse > 0 && history.chainedUse < days) {
                day = history.chainedUse;
            }
        }

        // Nothing is credited here; the chosen reward only goes into the login data shown by the
        // popup.
        integrationService.LoginData.bonuses.Add(BonusSetup.GetAsBonusResponse(this, day));
        integrationService.ShowGiftsAndBonusesPopup();
    }
}

[Serializable]
public class VipBonus : Bonus {
    public Reward reward;

    public VipBonus(string bonusId, Reward reward) {
        bonusType = BonusType.VIP;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward() {
        return reward;
    }

    public override Reward GetReward(int day) {
        return null;
    }

    public override void Process(IntegrationService integrationService, BonusHistoryHolder historyHolder) {
        reward.Process(integrationService);
    }
}

[Serializable]
public class OneTimeBonus : Bonus {
    public Reward reward;

    public OneTimeBonus(string bonusId, Reward reward) {
        bonusType = BonusType.ONE_TIME;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward() {
        return reward;
    }

    public override Reward GetReward(int day) {
        throw new NotImplementedException();
    }

    public override void Process(IntegrationService integrationService, BonusHistoryHolder historyHolder) {
        integrationService.LoginData.bonuses.Add(
            BonusSetup.GetAsBonusResponse(this));
        integrationService.ShowGiftsAndBonusesPopup();
        // Unlike ChainedBonus, the reward is also credited after the popup is queued.
        reward.Process(integrationService);
    }
}
