/*
 * PVP rank tab that shows rankings with the player's own entry and raises team-view and challenge
 * events.
 */
using System;
using System.Collections.Generic;

public interface IPvpRankTabView
{
    event Action<string, string, int[]> OnViewTeamMember;
    event Action<string, int, string> OnChallenge;

    void AddPvpPlayerRank(IList<PvpPlayerRank> playerRanks, PvpPlayerRank selfdata);
    void SetRolePvpRank(PvpPlayerRank pvpPlayerRank);
}
