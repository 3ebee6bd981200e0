/// <summary>
/// ConstantTab ids of the daily refill bases the VIP perks add to (the refill repositories read
/// the same ids).
/// </summary>
public enum ConstantKind
{
	PVP_PLAY_LIMIT_NUM = 31,
	AP_RECOVER_NUM = 46,
	EP_RECOVER_NUM = 47,
	SKILL_POINT_FOR_STAMINA = 81,
	SP_RECOVER_NUM = 83,
}
