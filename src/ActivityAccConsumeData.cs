using System.Collections.Generic;

/// <summary>
/// The player's state in one accumulated-consumption activity, keyed by event ID in PlayerInfo:
/// the store coins spent and the amounts whose reward was taken.
/// </summary>
public class ActivityAccConsumeData
{
	public int Consume;
	public List<int> GotRewards = new List<int>();
}
