/// <summary>
/// A player's line in the PVP ranking ("otherList", "selfData").
/// </summary>
public class PvpPlayerRank
{
	public string accountID;
	public int Rank;
	public string Name;
	public int Score;
	public int Prestige;
	public int[] fightingPoints;
}
