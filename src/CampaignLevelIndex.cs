/**
 *	Index of campaign and level for level buttons comprasion
 **/
public class CampaignLevelIndex
{
    private const int MaxLevelsPerCampaign = 25;

    public Campaign campaign;
    public int levelIndex;

    // Create index
    public CampaignLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        campaign = newcampaign;
        levelIndex = newlevelIndex;

        // A level index of 0 in a campaign above zero is rolled back to the last level of the
        // previous campaign, e.g. (ThirdCampaign, 0) becomes (SecondCampaign, 25); if the previous
        // campaign's numeric value is not positive, levelIndex stays 0.
        if (levelIndex == 0 && (int) campaign > 0)
        {
            campaign = GetPrevCampaign(campaign);
            if ((int) campaign > 0)
            {
                levelIndex = MaxLevelsPerCampaign;
            }
        }
    }

    /**
	 * Using campaign index - return level index with respect to campaign shift
	 **/

    public static int GetLevelNumber(Campaign campaign, int levelIndex)
    {
        // Gives a number across all campaigns, 25 per campaign: if CampaignToInt returns 2 and
        // levelIndex is 3, the result is 1*25+3 = 28.
        return (campaign.CampaignToInt() - 1)*MaxLevelsPerCampaign + levelIndex;
    }

    private Campaign GetPrevCampaign(Campaign campaign)
    {
        switch (campaign)
        {
            case Campaign.SecondCampaign:
                return Campaign.FirstCampaign;
            case Campaign.ThirdCampaign:
                return Campaign.SecondCampaign;
            case Campaign.FourthCampaign:
                return Campaign.ThirdCampaign;
            case Campaign.Update:
                return Campaign.FourthCampaign;
            // FirstCampaign, None and any other value fall through to None.
            default:
                return Campaign.None;
        }
    }

    public override string ToString()
    {
        return campaign + " - #" + levelIndex;
    }

    public static CampaignLevelIndex ConvertLevelConfig(LevelConfig level)
    {
        return new CampaignLevelIndex(level.Campaign, level.Index);
    }

    public static CampaignLevelIndex GetNextLevelConfig(LevelConfig level)
    {
        // The constructor never moves forward to the next campaign, so the campaign stays the
        // same.
        return new CampaignLevelIndex(level.Campaign, level.Index + 1);
    }
}
