/*
 * Illustration browser raising show, rank-tab and reward-screen events, and fed rank card data,
 * point label text and remind checks.
 */
using System;

public interface IIllustrationsView
{
    event Action OnShow;
    event Action<int> OnTabChange;
    event Action OnRewardPointUI;

    void ChangeBackground(string filename);
    void SetTitle(string title); 
    void SetUIActive(bool active);
    void SetTabInfo(int rank);
    void ShowSubChild(BetterList<IllustrationData> data);
    void SetCurPointLbl(string str);
    void CheckUpdateRemind();
}
