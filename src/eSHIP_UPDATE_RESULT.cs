/// <summary>
/// Three ship update success grades, numbered 1 to 3; 0 has no member.
/// </summary>
public enum eSHIP_UPDATE_RESULT
{
	SUCCESS = 1,
	BIG_SUCCESS,
	SUPER_SUCCESS
}
