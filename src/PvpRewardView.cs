using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena reward dialog with three tabs: today's score rewards, the final rank (prestige) bands
/// and the one-time rank rewards; a claimed reward tells the arena to refresh its badge.
/// </summary>
public class PvpRewardView : MonoBehaviour
{
    public List<PvpRewardTab> Tabs;
    public GameObject RewardInfoPrefab;
    public GameObject CloseBtn;

    public event Action OnUpdatePvpView;

    static PvpRewardView instance;
    IView view;

    public static GameObject Create()
    {
        var root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError(root + " not found.");
            return null;
        }

        var prefab = Resources.Load("UI/PVP/PvpRewardPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load PvpRewardPanel prefab");
            return null;
        }

        var go = NGUITools.AddChild(root, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate PvpRewardPanel");
            return null;
        }

        return go;
    }

    /// <summary>
    /// Selects a tab of the open dialog (the tutorial shows each tab in turn).
    /// </summary>
    public static void SetTab(PvpRewardKind kind)
    {
        if (instance != null)
        {
            instance.SelectTab(kind);
        }
    }

    void Awake()
    {
        instance = this;
        view = new View(gameObject);
        UIEventListener.Get(CloseBtn).onClick += OnClose;
        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].OnTab += OnClickTab;
        }

        AddRewards(PvpRewardKind.Score, DataStore.pvpDailyScoreReward);
        AddRewards(PvpRewardKind.Rank, DataStore.pvpRankReward);
    }

    void Start()
    {
        SelectTab(PvpRewardKind.Score);
        // The prestige bands are marked by last season's final rank, which is fetched first.
        ServerProxy.getPVPLastFinalRank(result =>
        {
            if (result != Result.OK && result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
            AddRewards(PvpRewardKind.Prestige, DataStore.pvpDailyRankReward);
        });
    }

    void OnDestroy()
    {
        instance = null;
    }

    void AddRewards<T>(PvpRewardKind kind, Dictionary<int, T> datas)
    {
        var tab = Tabs.Find(t => t.Kind == kind);
        foreach (var data in datas)
        {
            var info = NGUITools.AddChild(tab.Content, RewardInfoPrefab).GetComponent<PvpRewardInfo>();
            info.SetData(kind, data.Key, data.Value);
            info.OnGetReward += () => GetReward(info);
        }
        tab.Content.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnClickTab(PvpRewardKind kind)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        SelectTab(kind);
    }

    void SelectTab(PvpRewardKind kind)
    {
        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].SetSelect(Tabs[i].Kind == kind);
            NGUITools.SetActive(Tabs[i].Content, Tabs[i].Kind == kind);
        }
    }

    void GetReward(PvpRewardInfo info)
    {
        Action<Result> onGot = result =>
        {
            if (result == Result.OK)
            {
                info.UpdateInfo();
                if (OnUpdatePvpView != null)
                {
                    OnUpdatePvpView();
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        };

        // Prestige bands have no claim button, so only score and rank rewards are claimed here.
        if (info.RewardKind == PvpRewardKind.Score)
        {
            ServerProxy.getPVPDailyScorePresents(info.RewardID, onGot);
        }
        else if (info.RewardKind == PvpRewardKind.Rank)
        {
            ServerProxy.getPVPRankPresents(info.RewardID, onGot);
        }
    }

    void OnClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Close01Sound);
        view.Close();
    }
}
