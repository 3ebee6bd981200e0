/// <summary>
/// Two PvP views: Rank at 0, which is the default, and Report at 1.
/// </summary>
public enum PvpViewKind
{
	Rank,
	Report
}
