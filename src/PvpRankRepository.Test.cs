using System;
using System.Collections.Generic;

public class TestPvpRankRepository : IPvpRankRepository
{
    IList<PvpPlayerRank> pvpPlayerRanks = new List<PvpPlayerRank>();
    /// <summary>
    /// This is static, so it survives new instances and keeps its value across tests until
    /// something resets it; it starts at 5.
    /// </summary>
    public static int PvpCount = 5;

    public TestPvpRankRepository()
    {
    }

    public IList<PvpPlayerRank> GetPlayerPvpRanks()
    {
        // Entries are appended to the field list, so each call adds ten more to what earlier calls
        // left. For example, i = 0 gives rank 10 with prestige 20, and i = 9 gives rank 1 with
        // prestige 200.
        for (int i = 0; i < 10; i++)
        {
            pvpPlayerRanks.Add(new PvpPlayerRank()
            {
                Rank = 10 - i,
                Prestige = (i + 1) * 20,
                Name = string.Format("玩家({0})", i)
            });
        }

        return pvpPlayerRanks;
    }

    public IList<CardInfo> GetTeamMembers()
    {
        return null;
    }
    public int GetPvpCount()
    {
        return PvpCount;
    }
    public PvpPlayerRank GetRolePvpRank()
    {
        return new PvpPlayerRank() { Name = DataStore.player.Name, Score = 10, Prestige = 20, Rank = 1 };
    }
    public void StartBattle(Action onStart)
    {
        // The count stops at 0, so with no tries left the callback still runs.
        PvpCount = Math.Max(0, PvpCount - 1);

        if (onStart != null)
        {
            onStart();
        }
    }
}
