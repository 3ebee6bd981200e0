using System.Collections.Generic;

/// <summary>
/// The player's state in one accumulated-login activity, keyed by event ID in PlayerInfo: the days
/// logged in and the day counts whose reward was taken.
/// </summary>
public class ActivityAccLoginData
{
	public int Days;
	public List<int> GotRewards = new List<int>();
}
