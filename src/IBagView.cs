/*
 * Declares the bag view contract, built around three tabs (list, fragment and sell). Each tab gets
 * a parallel set of members: a Check...NeedReset test, a Set...WrapMinIndex call, a
 * SetInit...Child call, a Renew...ListChild call and an OnRenew...Child event that receives a
 * child GameObject and returns a bool. Selling and sorting raise plain events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum BagFilterSelection
{
    All = 0,
    Rank = 1,
    Kind = 2,
}

/// <summary>
/// None is 99, well away from the tab values 0 to 2, so it never collides with a real tab.
/// </summary>
public enum BagTabKind
{
    None = 99,
    List = 0,
    Fragment = 1,
    Sell = 2,
}

public interface IBagView
{       
    event Action OnShow;
    event Action<int> OnChangeTab;
    /// <summary>
    /// These are Func events, so the caller sees only the bool returned by the last subscribed
    /// handler.
    /// </summary>
    event Func<GameObject ,bool> OnRenewNormalChild;
    event Func<GameObject ,bool> OnRenewFragmentChild;
    event Func<GameObject ,bool> OnRenewSellChild;


    event Action OnSelectSellRank;
    event Action OnNumInfoChange;
    event Action OnSell;

    event Action OnSorting;

    void ChangeBackground(string filename);

    void SetTitle(string title);

    void SetTabLbl(string listStr, string materialStr, string sellStr);

    void PopView();

    void HideUIRoot(Action onHotweenComplete = null);

    void SetNewbie(int objIndex, GameObject obj);
    bool CheckIsInNewbie();
    void SetUIActive(bool isShow);

    void SetTabLabl(bool ListActive, bool FragmentActive, bool SellActive);

    /// <summary>
    /// The tab argument selects which tab's clone child is returned.
    /// </summary>
    GameObject GetCardCloneChildObj(BagTabKind kind);
    GameObject GetEquipCloneChildObj(BagTabKind kind);
    GameObject GetPropsCloneChildObj(BagTabKind kind);
    bool CheckNormalPanelNeedReset(int count);
    bool CheckFragmentPanelNeedReset(int count);
    bool CheckSellPanelNeedReset(int count);

    void SetNormalWrapMinIndex(int count);
    void SetFragmentWrapMinIndex(int count);
    void SetSellWrapMinIndex(int count);

    void SetInitNormalChild(GameObject obj);
    void SetInitFragmentChild(GameObject obj);
    void SetInitSellChild(GameObject obj);

    void RenewNormalListChild(bool isReset);
    void RenewFragmentListChild(bool isReset);
    void RenewSellListChild(bool isReset);

    void SetSelectNumInfo(string amount, string price = "");
    void CreateAmountUI();
    /// <summary>
    /// amountOkAct receives the chosen amount as an int, and cancelAct receives nothing.
    /// </summary>
    void SetAmountInfo(string title, int maxNum, int curNum, Action<int> amountOkAct, Action cancelAct);
    void SetSelectNumSubUIActive(bool isActive);
    void SetSellSelectRankBtn(bool isActive);
    void SetSortingBtn(bool isActive);
    void SetFilterText(string str);
    void SetTabRemind(bool RemindTab1Show, bool RemindTab2Show);
    void SetPageNumInfo(string str);

}
