/// <summary>
/// Quest states start at 1: PLAYED is 1, CLEARED is 2, and 0 has no member.
/// </summary>
public enum eQUEST_STATE
{
	PLAYED = 1,
	CLEARED
}
