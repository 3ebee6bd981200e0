using System.Collections.Generic;

/// <summary>
/// The player's state in one accumulated-charge activity, keyed by event ID in PlayerInfo: the
/// amount charged and the amounts whose reward was taken.
/// </summary>
public class ActivityAccChargeData
{
	public int Charge;
	public List<int> GotRewards = new List<int>();
}
