/// <summary>
/// Extension that maps the five Campaign values to 1 through 5 in their requirement order; any
/// other value gives 0.
/// </summary>
public static class EnumHelper
{
	public static int CampaignToInt(this Campaign c)
	{
		switch (c)
		{
			case Campaign.FirstCampaign:
				return 1;
			case Campaign.SecondCampaign:
				return 2;
			case Campaign.ThirdCampaign:
				return 3;
			case Campaign.FourthCampaign:
				return 4;
			case Campaign.Update:
				return 5;
			default:
				return 0;
		}
	}
}
