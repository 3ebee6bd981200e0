/*
 * Reward screen for the illustration collection; OnGetReward carries a uint point and an Action,
 * and show and hide take an optional tween-complete callback.
 */
using System;

public interface IIllustrationsRewardView
{
    event Action OnShow;
    event Action<uint, Action> OnGetReward;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void HideBackTitle();
    void ShowUIRoot(Action onHotweenComplete = null);
    void HideUIRoot(Action onHotweenComplete = null);
    void CreateChild(BetterList<IllustrationRewardData> list);

    void SetCurPointLbl(string str);
}
