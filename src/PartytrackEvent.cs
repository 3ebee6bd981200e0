/// <summary>
/// Event ids count up from 27891: Register is 27891, Day1Pay is 27892, and so on up to Vip10 at
/// 27899.
/// </summary>
public enum PartytrackEvent
{
	Register = 27891,
	Day1Pay,
	Day2Pay,
	Day3Pay,
	Day4Pay,
	Lv5,
	Lv10,
	Vip6,
	Vip10
}
