/// <summary>
/// The player's state of one mission reward, keyed by ID in PlayerInfo.MissionReward. Nothing in
/// the code reads it yet; its fields come with the job that does.
/// </summary>
public class MissionRewrdUnit
{
}
