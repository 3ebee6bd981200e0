/// <summary>
/// Month card kinds: small is 1, big is 2, and 0 has no member.
/// </summary>
public enum eMonthCardKind
{
	MC_SMALL = 1,
	MC_BIG
}
