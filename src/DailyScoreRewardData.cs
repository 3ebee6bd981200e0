/// <summary>
/// PVPDailyScoreReward and PVPRankReward row: a reward's name and items.
/// </summary>
public class DailyScoreRewardData
{
	public string RewardName;
	public UpdatedItemData[] Rewards;
}
