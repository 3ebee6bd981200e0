/*
 * Supplies player level, max SP and explore AP, with an event carrying new AP.
 */
using System;

public interface IExploreRepository
{
    event Action<int> OnUpdateExploreAp;
    uint GetPlayerLv();
    int GetExploreAP();
    uint GetPlayerMaxSp();
}
