/*
 * Reads the player's team and position layout from DataStore and sends team changes to the server.
 */
using System;

public class ShipJobRepository : IShipJobRepository
{
    public ShipJobRepository()
    {

    }


    public int[] GetTeamFormat()
    {

        if (DataStore.player.Team != null)
            return DataStore.player.Team;

        // Without a stored team, a zeroed array of six is returned but not stored.
        return new int[6];
    }


    public int[] GetPosFormat()
    {
        if (DataStore.player.BattlePos != null)
            return DataStore.player.BattlePos;

        // Without stored positions, a default order of 0 to 5 is created and kept on the player.
        DataStore.player.BattlePos = new int[6];
        for (int i = 0; i < DataStore.player.BattlePos.Length; i++)
        {
            DataStore.player.BattlePos[i] = i;
        }
        return DataStore.player.BattlePos;
    }

    public void Send_ChangeJob(int[] team, int[] pos, Action<bool> act)
    {
        ServerProxy.editTeamJob(team, pos, delegate(Result result)
        {
            // Nothing is saved or reported when act is null. Otherwise the team is stored only on
            // OK, and act gets true on success.
            if (act != null)
            {
                if (result == Result.OK)
                {
                    PlayerInfo info = DataStore.player;
                    info.Team = team;
                    //記錄站序
                    for (int i = 0; i < team.Length; i++)
                    {
                        info.ModifyTeamFormat(team[i]);
                    }
                }
                act(result == Result.OK);
            }
        });
    }





}
