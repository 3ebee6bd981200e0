using System.Collections.Generic;

/// <summary>
/// PVPDailyRankReward row: the rewards of a final rank band, RankHighest to RankLowest; RankLowest 0
/// means RankHighest and below.
/// </summary>
public class PrestigeRewardData
{
	public string RankName;
	public int RankHighest;
	public int RankLowest;
	public List<UpdatedItemData> Rewards;
}
