/*
 * Reward data returned as object, claimed by ID, with per-reward update events.
 */
using System;

public interface IRewardRepository
{
    event Action<int> OnUpdateReward;
    object GetRewardDatas();
    void GetRewardItem(int rewardID);
}
