/// <summary>
/// Three PvP reward kinds: Score 0, Prestige 1, Rank 2.
/// </summary>
public enum PvpRewardKind
{
	Score,
	Prestige,
	Rank
}
