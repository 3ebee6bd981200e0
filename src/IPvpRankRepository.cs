/*
 * PVP rank list, own rank, team members, remaining count, and battle start with a callback.
 */
using System;
using System.Collections.Generic;

public interface IPvpRankRepository
{
    IList<PvpPlayerRank> GetPlayerPvpRanks();
    IList<CardInfo> GetTeamMembers();
    PvpPlayerRank GetRolePvpRank();
    void StartBattle(Action onStart);
    int GetPvpCount();
}
