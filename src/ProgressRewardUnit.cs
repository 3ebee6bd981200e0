/// <summary>
/// The player's state of one achievement, keyed by its questdata ID in PlayerInfo.ProgressReward:
/// how far it has got and whether its reward was claimed.
/// </summary>
public class ProgressRewardUnit
{
    public int Count;
    public bool Got;
}
