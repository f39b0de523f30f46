/*
 * Grants the daily chained bonus and the registration bonus, keeping their history as JSON in
 * PlayerPrefs under one key. A grant reads a fresh BonusHistoryHolder and checks availability. It
 * then calls the bonus's Process with that same holder, and UpdateBonusData records the use and
 * writes the holder back. IsBonusAvailable is not read-only: for the chained bonus it may create
 * or reset the stored history before Process reads it, so the day index Process uses depends on
 * this order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BonusSetup {
    /// <summary>
    /// The chained list has seven rewards for days = 7, so every index 0 to 6 that Process can pick
    /// exists.
    /// </summary>
    private static Dictionary<BonusKind, Bonus> bonuses = new Dictionary<BonusKind, Bonus> {
        {BonusKind.ChainedBonus, new ChainedBonus(
            "chainedBonus", new List<Reward> {
                new Reward(RewardType.GOLD, 1000), 
                new Reward(RewardType.GOLD, 2000),
                new Reward(RewardType.GOLD, 3000), 
                new Reward(RewardType.GOLD, 4000),
                new Reward(RewardType.GOLD, 5000),
                new Reward(RewardType.RUBIES, 5),
                new Reward(RewardType.RUBIES, 10)
            }, 7)
        },
        {BonusKind.RegistrationBonus, new OneTimeBonus(
            "registrationBonus", 
            new Reward(RewardType.RUBIES, 10)) 
        }
    };

    public static List<BonusResponse> ProcessAndGetPremiumBonuses() {
        List<BonusResponse> response = new List<BonusResponse>();
        // Each VIP kind adds a response only when it is registered in the table above; only the
        // rubies kind is also passed to Process, with a freshly read history.
        if (bonuses.ContainsKey(BonusKind.VipBonusGold))
            response.Add(GetAsBonusResponse(bonuses[BonusKind.VipBonusGold]));
        if (bonuses.ContainsKey(BonusKind.VipBonusStars))
            response.Add(GetAsBonusResponse(bonuses[BonusKind.VipBonusStars]));
        if (bonuses.ContainsKey(BonusKind.VipBonusRubies)) {
            response.Add(GetAsBonusResponse(bonuses[BonusKind.VipBonusRubies]));
            bonuses[BonusKind.VipBonusRubies].Process(The.IntegrationService, GetBonusHistory());
        }

        return response;
    }

    public static Bonus GetBonus(BonusKind bonusKind) {
        return bonuses[bonusKind];
    }

    /// <summary>
    /// Order matters. Process reads the count that IsBonusAvailable may have just reset, and
    /// UpdateBonusData afterwards counts today's use. On the first day, for example, the history is
    /// created with count 0, Process picks rewards[0], and the same-day update raises the count to
    /// 1.
    /// </summary>
    public static void GrantChainedBonusIfAvailable(IntegrationService integrationService) {
        BonusHistoryHolder historyHolder = GetBonusHistory();
        if (!IsBonusAvailable(BonusKind.ChainedBonus, historyHolder))
            return;

        Bonus bonus = GetBonus(BonusKind.ChainedBonus);
        bonus.Process(integrationService, historyHolder);
        UpdateBonusData(bonus, historyHolder);

        Notifications.RemoveAllLocalNotifications();
    }

    public static void GrantRegistrationBonusIfAvailable(IntegrationService integrationService) {
        BonusHistoryHolder historyHolder = GetBonusHistory();
        BonusHistory history = historyHolder.GetHistory("registrationBonus");
        // Registration checks lastUsed instead of IsBonusAvailable. A stored history with lastUsed
        // set means the bonus was already granted; no history, or one still at DateTime.MinValue,
        // continues.
        if (history != null) {
            if (history.lastUsed != DateTime.MinValue)
                return;
        }

        Debug.Log("Granting registration bonus");

        Bonus bonus = GetBonus(BonusKind.RegistrationBonus);
        bonus.Process(integrationService, historyHolder);
        UpdateBonusData(bonus, historyHolder);
    }

    public static bool IsBonusAvailable(BonusKind bonusKind, BonusHistoryHolder historyHolder) {
        Bonus bonus = GetBonus(bonusKind);
        if (bonus == null)
            return false;

        BonusHistory bonusHistory = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType) {
            case BonusType.PER_DAY_CHAINED:
                // First ever use starts the chain with no day used yet and reports the bonus as
                // available; the update after Process counts today's use.
                if (bonusHistory == null) {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }

                // Day numbers are whole days since 1970; for example 1.5 days of milliseconds
                // truncates to day 1. lastUsed is kept in UTC, so both days use the UTC epoch.
                int lastUsedDay = (int)(
                    (bonusHistory.lastUsed - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds / 86400000);
                int today = (int)(
                    (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds / 86400000);
                if (lastUsedDay == today)
                    return false;

                // A gap of more than one day restarts the stored chain before reporting the
                // bonus as available.
                if (today - lastUsedDay > 1) {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }

                // Reached when the last use was yesterday, or on a later day if the clock moved
                // back. A count up to days stays available, and Process then uses it as the day
                // index, wrapping a count equal to days to index 0.
                if (bonusHistory.chainedUse <= ((ChainedBonus)bonus).days) {
                    return true;
                } else {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }
            case BonusType.ONE_TIME:
                // A ONE_TIME bonus seen for the first time gets a default history stored at once.
                // Availability then follows its oneTimeAllowed flag, which UpdateBonusData clears
                // after a grant.
                if (bonusHistory == null) {
                    bonusHistory = new BonusHistory();
                    historyHolder.AddHistory(bonus.bonusId, bonusHistory);
                    SetHistoryInPrefs(historyHolder);
                }
                return bonusHistory.oneTimeAllowed;
            default:
                return false;
        }
    }

    /// <summary>
    /// Records a use of the bonus and persists the whole holder. IsBonusAvailable also calls it to
    /// create or reset chained history before Process reads it.
    /// </summary>
    private static void UpdateBonusData(Bonus bonus, BonusHistoryHolder historyHolder) {
        BonusHistory bonusHistory = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType) {
            case BonusType.PER_DAY_CHAINED:
                if (bonusHistory == null) {
                    bonusHistory = new BonusHistory(DateTime.UtcNow, 0);
                    break;
                }

                int lastUsedDay = (int)(
                    (bonusHistory.lastUsed - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds / 86400000);
                int today = (int)(
                    (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds / 86400000);
                // Consecutive day: a count that reached days wraps to 1, otherwise it grows. For
                // example, a count of 7 with days 7 becomes 1 after Process used index 0.
                if (today - lastUsedDay == 1) {
                    bonusHistory.lastUsed = DateTime.UtcNow;
                    if (bonusHistory.chainedUse == ((ChainedBonus)bonus).days)
                        bonusHistory.chainedUse = 1;
                    else
                        bonusHistory.chainedUse += 1;
                    break;
                }

                // After a gap of more than one day the chain starts over; the same-day update
                // after Process then counts today's use.
                if (today - lastUsedDay > 1) {
                    bonusHistory.lastUsed = DateTime.UtcNow;
                    bonusHistory.chainedUse = 0;
                    break;
                }

                // Same day as lastUsed: counts the use just granted without moving lastUsed.
                if (today == lastUsedDay) {
                    bonusHistory.chainedUse += 1;
                    break;
                }

                // Only a stored day later than today gets here. A full chain is marked -1, a chain
                // already at -1 restarts dated now with 1, and any other count is stored
                // unchanged.
                if (bonusHistory.chainedUse == ((ChainedBonus)bonus).days) {
                    bonusHistory.chainedUse = -1;
                } else if (bonusHistory.chainedUse == -1)
                    bonusHistory = new BonusHistory(DateTime.UtcNow, 1);
                break;
            case BonusType.ONE_TIME:
                if (bonusHistory == null)
                    bonusHistory = new BonusHistory();
                bonusHistory.oneTimeAllowed = false;
                bonusHistory.lastUsed = DateTime.UtcNow;
                break;
        }

        // The possibly new history object is stored under the bonus id before the holder is
        // written to PlayerPrefs.
        historyHolder.AddHistory(bonus.bonusId, bonusHistory);
        SetHistoryInPrefs(historyHolder);
    }

    /// <summary>
    /// Throws when the bonus has no day-less reward, such as ChainedBonus, whose GetReward()
    /// returns null.
    /// </summary>
    public static BonusResponse GetAsBonusResponse(Bonus bonus) {
        Reward reward = bonus.GetReward();
        if (reward == null)
            throw new NotImplementedException("Bonus" +
                                              bonus.bonusId + " cannot be converted to BonusResponse");

        return new BonusResponse(bonus, reward);
    }

    /// <summary>
    /// ChainedBonus.Process uses this overload, and the day index is also carried into the
    /// response.
    /// </summary>
    public static BonusResponse GetAsBonusResponse(Bonus bonus, int day) {
        Reward reward = bonus.GetReward(day);
        if (reward == null)
            throw new NotImplementedException("Bonus" +
                                              bonus.bonusId + " cannot be converted to BonusResponse");

        return new BonusResponse(bonus, reward, day);
    }

    public static void SetHistoryInPrefs(BonusHistoryHolder historyHolder) {
        PlayerPrefs.SetString("bonusHistory", historyHolder.GetAsJson());
    }

    /// <summary>
    /// Each call builds a new holder from the stored JSON, so changes survive only through
    /// SetHistoryInPrefs.
    /// </summary>
    public static BonusHistoryHolder GetBonusHistory() {
        return new BonusHistoryHolder(PlayerPrefs.GetString("bonusHistory"));
    }
}
