/*
 * Reads the player's level, explore AP and max SP straight from DataStore.player on each call.
 */
using System;

public class ExploreRepository : IExploreRepository
{
	public event Action<int> OnUpdateExploreAp;

	public uint GetPlayerLv()
	{
		return DataStore.player.Level;
	}

	public int GetExploreAP()
	{
		return DataStore.player.ExploreAP;
	}

	public uint GetPlayerMaxSp()
	{
		return DataStore.player.MaxSP;
	}
}
