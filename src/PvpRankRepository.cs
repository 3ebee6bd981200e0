/*
 * IPvpRankRepository backed by live player data. GetPvpCount reads the remaining tries from
 * DataStore, GetPlayerPvpRanks returns a list that nothing in this class fills, and the
 * team-member and own-rank getters return null.
 */
using System;
using System.Collections.Generic;

public class PvpRankRepository : IPvpRankRepository
{
    IList<PvpPlayerRank> pvpPlayerRanks = new List<PvpPlayerRank>();

    public PvpRankRepository()
    {
    }

    public IList<PvpPlayerRank> GetPlayerPvpRanks()
    {
        return pvpPlayerRanks;
    }

    public IList<CardInfo> GetTeamMembers()
    {
        return null;
    }

    public int GetPvpCount()
    {
        return DataStore.player.PVPRemainTimes;
    }

    public PvpPlayerRank GetRolePvpRank()
    {
        return null;
    }

    public void StartBattle(Action onStart)
    {
    }
}
