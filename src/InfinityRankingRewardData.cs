/// <summary>
/// Plain data: a reward with its amount, and an array of such entries.
/// </summary>
public class InfinityRankingRewardDataInfo
{
    public int reward;
    public int amount;
}

public class InfinityRankingRewardData
{
    public InfinityRankingRewardDataInfo[] Rewards;
}
