using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the card book: fetches the player's book from the server, shows one rank's cards per tab
/// and the points they give, and claims the point rewards.
/// </summary>
public class IllustrationsPresenter
{
    private IIllustrationsView view;
    private IIllustrationsRewardView rewardView;
    private IIllustrationsRepository repository;
    private int mCurRank = 1;

    public IllustrationsPresenter(IIllustrationsView view, IIllustrationsRewardView rewardView)
        : this(view, rewardView, new IllustrationsRepository())
    {
    }

    public IllustrationsPresenter(IIllustrationsView view, IIllustrationsRewardView rewardView, IIllustrationsRepository repository)
    {
        this.view = view;
        this.rewardView = rewardView;
        this.repository = repository;
        view.OnShow += OnShow;
        view.OnTabChange += OnTabChange;
        view.OnRewardPointUI += OnRewardPointUI;
        rewardView.OnGetReward += OnGetReward;
    }

    /// <summary>
    /// The background and the player's card book (the server answers it in the player data) are
    /// both in before the first tab is shown.
    /// </summary>
    public IEnumerator Init()
    {
        bool loaded = false;
        bool required = false;
        AssetLoader.loadUiBackground("catalog_BG", (texture) => loaded = true);
        ServerProxy.cardbookRequire((result) => required = true);
        while (!loaded || !required)
            yield return null;

        view.SetTitle(GlobalString.Button_Dictionary);
        view.ChangeBackground("catalog_BG");
        OnTabChange(mCurRank);
    }

    public void OnShow()
    {
        OnTabChange(mCurRank);
    }

    public void OnTabChange(int rank)
    {
        mCurRank = rank;
        view.SetTabInfo(rank);
        view.ShowSubChild(repository.GetRankCardData(rank));
        view.SetCurPointLbl(string.Format(GlobalString.Text_CurPoint, repository.GetAllPointNum()));
        view.CheckUpdateRemind();
    }

    public void OnRewardPointUI()
    {
        rewardView.SetTitle(GlobalString.Text_PointReward);
        rewardView.SetCurPointLbl(string.Format(GlobalString.Text_CurPoint, repository.GetAllPointNum()));
        rewardView.CreateChild(repository.GetRewardData());
        rewardView.ShowUIRoot();
    }

    /// <summary>
    /// Claims the reward of point; on success the item is shown, the rows refresh and act runs.
    /// </summary>
    public void OnGetReward(uint point, Action act)
    {
        IllustrationsTabData tabData;
        if (!DataStore.illustrationsTab.TryGetValue(point, out tabData))
            return;

        ServerProxy.cardbookReward(point, (result, data) => {
            if (result != Result.OK)
                return;
            ItemGroup reward = new ItemGroup();
            reward.ID = tabData.ItemIdx;
            reward.Num = (int)tabData.Amount;
            RewardHintUI.CreateShowData(new System.Collections.Generic.List<ItemGroup> { reward });
            rewardView.CreateChild(repository.GetRewardData());
            view.CheckUpdateRemind();
            if (act != null)
                act();
        });
    }
}
