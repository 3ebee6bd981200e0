using System.Collections.Generic;

/// <summary>
/// The player's state in one charge-days activity, keyed by event ID in PlayerInfo: the number of
/// days with a charge and the day counts whose reward was taken.
/// </summary>
public class ActivityAccDayData
{
	public int Days;
	public List<int> GotRewards = new List<int>();
}
