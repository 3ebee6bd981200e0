/// <summary>
/// Month card bonus results run from 1 to 3; 0 has no member.
/// </summary>
public enum eGetMonthCardBounusResult
{
	GMCB_NO_CARD = 1,
	GMCB_EXPIRE_CARD,
	GMCB_HAD_GOT_TODAY
}
