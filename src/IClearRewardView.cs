/*
 * Pairs a repository and a view for stage clear rewards. The repository is keyed by stage tag id:
 * it reports clear state and claimed state, lists the reward items and claims the reward. The view
 * shows the items and enables claiming.
 */
using System.Collections.Generic;
using System;

public interface IClearRewardRepository
{
    void GetReward(int stageTagID, Action OnGetReward);

    bool IsGetReward(int stageTagID);

    bool IsClear(int stageTagID);

    List<UpdatedItemData> GetRewardItems(int stageTagID);
}

public interface IClearRewardView
{
    event Action OnGetReward;
    event Action OnCheckGetReward;

    void SetData(List<UpdatedItemData> items);   

    void EnableGetReward(bool b); 
}
