/*
 * Two static tables map each of the five campaigns in GlobalSetup.AllowedCampaigns to an lfloat
 * ruby reward. Within each table, every campaign has the same value.
 */
using System.Collections.Generic;

public static class GoldSetup
{
    /// <summary>
    /// Reading a campaign missing from this table through the indexer throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionOnce = new Dictionary<Campaign, lfloat>
    {
        { Campaign.FirstCampaign, new lfloat(1f, 2f, 0f) },
        { Campaign.SecondCampaign, new lfloat(1f, 2f, 0f) },
        { Campaign.ThirdCampaign, new lfloat(1f, 2f, 0f) },
        { Campaign.FourthCampaign, new lfloat(1f, 2f, 0f) },
        { Campaign.Update, new lfloat(1f, 2f, 0f) }
    };
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionEveryWin = new Dictionary<Campaign, lfloat>
    {
        { Campaign.FirstCampaign, new lfloat(1f, 1f, 0f) },
        { Campaign.SecondCampaign, new lfloat(1f, 1f, 0f) },
        { Campaign.ThirdCampaign, new lfloat(1f, 1f, 0f) },
        { Campaign.FourthCampaign, new lfloat(1f, 1f, 0f) },
        { Campaign.Update, new lfloat(1f, 1f, 0f) }
    };
}
