/// <summary>
/// A single special lock type with value 1; 0 has no member.
/// </summary>
public enum eSpecialLockType
{
	SLT_SELL_1ST_AND_2ND_CARD = 1
}
