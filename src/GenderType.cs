/// <summary>
/// PlayerInfo.Gender as ChooseRole sends it.
/// </summary>
public enum GenderType
{
	MALE = 1
}
