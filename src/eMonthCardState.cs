/// <summary>
/// State of one month card on the events page: Enabel can be bought (none held or expired),
/// HasEffect is held with today's bonus still to come, GotReward is held with today's bonus given.
/// </summary>
public enum eMonthCardState
{
	Enabel,
	HasEffect,
	GotReward
}
