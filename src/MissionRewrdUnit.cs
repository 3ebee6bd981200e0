/// <summary>
/// The player's state of one daily mission, keyed by its questdata ID in PlayerInfo.MissionReward:
/// how far it has got and whether its reward was claimed.
/// </summary>
public class MissionRewrdUnit
{
    public int Count;
    public bool Got;
}
