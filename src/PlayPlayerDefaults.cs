/// <summary>
/// Sizes of the player's party.
/// </summary>
public static class PlayPlayerDefaults
{
	/// <summary>
	/// Slots of PlayerInfo.Team and BattlePos.
	/// </summary>
	public const int MaxBattleParty = 6;
}
