/// <summary>
/// ConstantTab ids of the battle's damage constants.
/// </summary>
public enum GlobalConstant
{
	/// <summary>
	/// Percent of damage added or taken away per level between attacker and defender.
	/// </summary>
	ATK_LEVEL = 90,
	/// <summary>
	/// ATK_LEVEL for the trial tower.
	/// </summary>
	TRIAL_ATK_LEVEL = 91,
	/// <summary>
	/// Percent of its power that a PvP skill without a casting role (a ship's) deals.
	/// </summary>
	PVP_ENEMY_ATK_VALUE_RATE = 92,
}
