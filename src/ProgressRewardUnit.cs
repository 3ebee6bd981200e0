/// <summary>
/// The player's state of one progress reward, keyed by ID in PlayerInfo.ProgressReward. Nothing in
/// the code reads it yet; its fields come with the job that does.
/// </summary>
public class ProgressRewardUnit
{
}
