/*
 * Reads trial buff data directly from DataStore: the whole buff dictionary, a single entry by ID,
 * and the player's crystal count.
 */
using System.Collections.Generic;

public class TrialBuffRepository : ITrialBuffRepository
{

    #region ITrialBuffRepository Members

    public Dictionary<int, TrialBuffData> GetBuffDatas()
    {
        return DataStore.buffEffectStore;
    }

    public void AddBuff(int id)
    {
    }

    public TrialBuffData GetBuffData(int id)
    {
        TrialBuffData temp;
        // TryGetValue lets a missing ID return null without throwing.
        if (DataStore.buffEffectStore.TryGetValue(id, out temp))
        {
            return temp;
        }
        return null;
    }

    /// <summary>
    /// 玩家水晶数
    /// </summary>
    public int GetPlayerCrystal()
    {
        return DataStore.player.Crystal;
    }
    #endregion

}
