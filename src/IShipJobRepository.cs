/*
 * Supplies team and position arrays and sends job changes with a bool result.
 */
using System;

public interface IShipJobRepository
{
    int[] GetTeamFormat();
    int[] GetPosFormat();
    void Send_ChangeJob(int[] team, int[] pos, Action<bool> act);
}
