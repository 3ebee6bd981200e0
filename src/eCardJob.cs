/// <summary>
/// Jobs run from 0 to 3, then ExpMaterial is 9; 4 to 8 have no member.
/// </summary>
public enum eCardJob
{
	Fighter,
	Warrior,
	Wizard,
	Thief,
	ExpMaterial = 9
}
