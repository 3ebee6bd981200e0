/*
 * Reward tab taking untyped reward data; OnGetReward and UpdateReward use reward IDs.
 */
using System;

public interface IRewardTabView
{
    event Action<int> OnGetReward;
    void AddRewardData(object data);
    void UpdateReward(int rewardID);
}
