/*
 * One row of the PvP reward list. SetData takes a reward kind and dispatches to a per-kind filler,
 * which shows the reward items and derives the claim button's label and enabled state from
 * DataStore.player. The static Check methods hold those eligibility and already-claimed rules so
 * other code can call them without a row. Clicking the button only raises OnGetReward; the
 * subscriber reads RewardKind and RewardID to know which reward to claim, and UpdateInfo then
 * switches the row to its claimed look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpRewardInfo : MonoBehaviour
{
    public UILabel RewardName;
    public UILabel GetRewardLabel;
    public UILabel Description;
    public GameObject GetRewardBtn;
    /// <summary>
    /// Needs at least as many entries as the longest Rewards array passed in, because slot i shows
    /// reward i.
    /// </summary>
    public List<PvpRewardItem> rewardItems;

    /// <summary>
    /// Raised on every button click, with no eligibility check here; the button's enabled state is
    /// the only gate.
    /// </summary>
    public event Action OnGetReward;

    void Awake()
    {
        UIEventListener.Get(GetRewardBtn).onClick += g =>
        {
            App.playSound(AudioBox.instance.Take01Sound);
            if (OnGetReward != null)
            {
                OnGetReward();
            }
        };
    }

    void Start()
    {
    }

    public PvpRewardKind RewardKind { get; private set; }
    /// <summary>
    /// This is the index passed to SetData. For score rewards the same number is also the score
    /// threshold and the key in PVPGotDailyPresents.
    /// </summary>
    public int RewardID { get; private set; }

    /// <summary>
    /// data must be the type that matches kind (the Rank kind also uses DailyScoreRewardData). A
    /// mismatch makes the as-cast yield null, and the filler then dereferences it.
    /// </summary>
    public void SetData(PvpRewardKind kind, int index, object data)
    {
        RewardKind = kind;

        switch (kind)
        {
            case PvpRewardKind.Score:
                SetDailyScoreRewardData(index, data as DailyScoreRewardData);
                break;
            case PvpRewardKind.Prestige:
                SetPrestigeRewardData(index, data as PrestigeRewardData);
                break;
            case PvpRewardKind.Rank:
                SetRankRewardData(index, data as DailyScoreRewardData);
                break;
        }
    }

    //指定积分/今日积分
    void SetDailyScoreRewardData(int index, DailyScoreRewardData data)
    {
        RewardID = index;
        RewardName.text = data.RewardName;
        // The button starts disabled. If Rewards is empty the loop below never runs, so the button
        // stays disabled and the label keeps its earlier text.
        Util.enableButton(GetRewardBtn, false);

        for (int i = 0; i < data.Rewards.Length; i++)
        {
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);
            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;

            // All three states use the same index, so every pass of the loop sets the same label
            // and button state.
            if (CheckDailyScoreRewardData(index))
            {
                if (CheckDailyScoreRewardGotPresent(index))
                {
                    GetRewardLabel.text = GlobalString.PvpRewardReceived;
                    Util.enableButton(GetRewardBtn, false);
                }
                else
                {
                    GetRewardLabel.text = GlobalString.PvpGetReward;
                    Util.enableButton(GetRewardBtn, true);
                }
            }
            else
            {
                GetRewardLabel.text = GlobalString.ScoreNotEnough;
                Util.enableButton(GetRewardBtn, false);
            }
        }
    }

    /// <summary>
    /// index is compared directly with the player's score; for example, a score of 150 qualifies
    /// for index 100 but not for index 200.
    /// </summary>
    public static bool CheckDailyScoreRewardData(int index)
    {
        if (DataStore.player.Score >= index)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only if a claim time is stored for this index and it falls on the same calendar date as
    /// the server time, so a claim from a previous day counts as unclaimed again.
    /// </summary>
    public static bool CheckDailyScoreRewardGotPresent(int index)
    {
        long presentTime;
        // 该奖励已被领取
        if (DataStore.player.PVPGotDailyPresents.TryGetValue(index, out presentTime))
        {
            if (Util.longToDateTime(presentTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
            {
                return true;
            }
        }
        return false;
    }
    // 声望排名奖励数据
    void SetPrestigeRewardData(int index, PrestigeRewardData data)
    {
        RewardID = index;
        RewardName.text = data.RankName;
        Util.enableButton(GetRewardBtn, false);

        // Reward items come from a list here (Count) rather than an array as in the other fillers.
        for (int i = 0; i < data.Rewards.Count; i++)
        {
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);
            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;

            // 添加描述
            if (data.RankLowest == 0)
            {
                Description.text = string.Format("{0}" + GlobalString.Text_Below, data.RankHighest);
            }
            else if (data.RankLowest == data.RankHighest)
            {
                Description.text = string.Format("{0}", data.RankHighest);
            }
            else
            {
                Description.text = string.Format("{0}-{1}", data.RankHighest, data.RankLowest);
            }
            if (CheckPrestigeRewardData(data))
            {
                // NGUI colour markup: the band text turns green and [-] ends the colour.
                Description.text = string.Format("[00FF00]{0}[-]", Description.text);
            }
            Description.gameObject.SetActive(true);
            // 声望奖励暂时无领取按钮
            GetRewardBtn.SetActive(false);
        }
    }

    // 当前排名是否符合声望奖励
    public static bool CheckPrestigeRewardData(PrestigeRewardData data)
    {
        // Open-ended band: any LastFinalRank at or above RankHighest fits, for example 50 fits a
        // band starting at 11.
        if (data.RankLowest == 0)
        {
            if (DataStore.player.LastFinalRank >= data.RankHighest)
            {
                return true;
            }
        }
        else
        {
            // Closed band, inclusive at both ends: with RankHighest 11 and RankLowest 20, ranks 11
            // to 20 fit and 21 does not.
            if (DataStore.player.LastFinalRank <= data.RankLowest && DataStore.player.LastFinalRank >= data.RankHighest)
            {
                return true;
            }
        }
        return false;
    }

    // 今天是否领取过排名声望奖励
    public static bool CheckPrestigeRewardDataGotPresent()
    {
        // 该奖励已被领取
        if (Util.longToDateTime(DataStore.player.GotLastFinalRankPresentTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
        {
            // Compares only the calendar date of the last claim with the server date, so the
            // answer resets when the server date changes.
            return true;
        }
        return false;
    }

    // 达成条件一次性奖励
    void SetRankRewardData(int index, DailyScoreRewardData data)
    {
        RewardID = index;
        RewardName.text = data.RewardName;

        // Unlike the other fillers, this one does not disable the button before the checks; the
        // branches below always set its state.
        for (int i = 0; i < data.Rewards.Length; i++)
        {
            rewardItems[i].SetData(data.Rewards[i]);
            rewardItems[i].gameObject.SetActive(true);
            UIEventListener.Get(rewardItems[i].gameObject).onClick += OnItemClick;
        }
        // Both checks return a list position, or -1 when the id is absent, so any value above -1
        // means found.
        if (CheckRankRewardData(index) > -1)
        {
            if (CheckRankRewardDataGotPresent(index) > -1)
            {
                GetRewardLabel.text = GlobalString.PvpRewardReceived;
                Util.enableButton(GetRewardBtn, false);
            }
            else
            {
                GetRewardLabel.text = GlobalString.PvpGetReward;
                Util.enableButton(GetRewardBtn, true);
            }
        }
        else
        {
            // A row that has not qualified keeps the claim wording but shows the button disabled,
            // unlike score rewards, which show ScoreNotEnough.
            GetRewardLabel.text = GlobalString.PvpGetReward;
            Util.enableButton(GetRewardBtn, false);
        }
    }

    /// <summary>
    /// Returns the first position of index in GotRankQualifications, or -1 if the list does not
    /// contain it.
    /// </summary>
    public static int CheckRankRewardData(int index)
    {
        return DataStore.player.GotRankQualifications.FindIndex(t => t == index);
    }

    public static int CheckRankRewardDataGotPresent(int index)
    {
        return DataStore.player.GotRankPresents.FindIndex(t => t == index);
    }
    // 视图刷新
    public void UpdateInfo()
    {
        // Sets the claimed state directly without re-checking player data, so the caller must call
        // it only after a claim has gone through.
        GetRewardLabel.text = GlobalString.PvpRewardReceived;
        Util.enableButton(GetRewardBtn, false);
    }

    void OnItemClick(GameObject g)
    {
        // A clicked object that has no PvpRewardItem is ignored; otherwise a hint view opens for
        // that item's id.
        var rewardData = g.GetComponent<PvpRewardItem>();
        if (rewardData != null)
        {
            ItemHintView.CreateShowDataByID(rewardData.ItemID, 1, 0, null, false);
        }
    }
}
