/// <summary>
/// Four trial rank levels, LevelA 0 to LevelD 3, used as the key in ITrialRankView.
/// </summary>
public enum TrialRankKind
{
	LevelA,
	LevelB,
	LevelC,
	LevelD
}
