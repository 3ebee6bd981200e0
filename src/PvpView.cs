/*
 * PvP panel controller. Create instantiates the panel under the UI root; Awake wires the tabs and
 * buttons, and Start opens the Rank tab and checks the report and reward reminder dots. Each tab
 * view is built once from a server reply, cached in a field and later shown or hidden with
 * SetActive; the refresh button destroys the cached views so they are rebuilt. Challenging a
 * player asks the server for the match, fills PlayDataMgr with the enemy team and enters battle.
 * FixedUpdate counts down the refresh cooldown and the time until the next rank update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpView : MonoBehaviour
{
    public GameObject RewardBtn;
    public GameObject StoreBtn;
    public UILabel PvpDailyCount;
    public List<PvpTabBtn> Tabs;

    public GameObject pvpRankPrefab;
    public GameObject pvpReportPrefab;

    public GameObject RemindReportObj;
    public GameObject RemindRewardObj;

    public GameObject RefreshBtn;
    public UILabel RefreshCDLbl;
    public UILabel nextUpdateTimeLbl;
    public GameObject StopPvpBoard;
    public UILabel StopPvpLabel;

    /// <summary>
    /// Seconds the refresh button stays disabled after a click.
    /// </summary>
    private const float RefreshCDDefault = 3f;
    /// <summary>
    /// Counts down in FixedUpdate; any value above 0 means the button is cooling down.
    /// </summary>
    private float RefreshCDTime = 0;

    IView view;

    private NewbieObject _newbieObject;

    PvpRankTabView pvpRankTabView;
    PvpReportTabView pvpReportTabView;
    /// <summary>
    /// Records the tab last chosen, so a rank reply that arrives after the user switched tabs
    /// builds its view hidden.
    /// </summary>
    PvpViewKind currentTab;

    /// <summary>
    /// Raised after each reminder check so an outer view can refresh its own badges.
    /// </summary>
    public event Action OnUpdateContestView;

    /// <summary>
    /// Returns null and logs at the first failed step: no "UI Root", a missing prefab, or a failed
    /// instantiation.
    /// </summary>
    public static GameObject Create()
    {
        var root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError(root + " not found.");
            return null;
        }

        var prefab = Resources.Load("UI/PVP/PvpPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load PvpPanel prefab");
            return null;
        }

        var go = NGUITools.AddChild(root, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate PvpPanel");
            return null;
        }

        return go;
    }

    void Awake()
    {
        if (!_newbieObject)
        {
            _newbieObject = gameObject.GetComponent<NewbieObject>();
        }

        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].OnClick += OnClickTab;
        }
        UIEventListener.Get(RewardBtn).onClick += OnClickReward;
        UIEventListener.Get(StoreBtn).onClick += OnStoreBtnClick;
        UIEventListener.Get(RefreshBtn).onClick += OnRefreshBtnClick;

        // OnShow re-reads the remaining tries whenever the panel is shown again, for example after
        // a battle.
        view = new View(gameObject, GlobalString.PvpTitle);
        view.OnShow += () =>
        {
            SetPvpCount(DataStore.player.PVPRemainTimes);
        };

        SetPvpCount(DataStore.player.PVPRemainTimes);
        // The refresh button and the stop board stay hidden until the Rank tab is shown.
        ShowRefresh(false);
        checkStopPvpBoard(false);
    }

    void Start()
    {
        // Opening the Rank tab here starts the first rank-list request.
        OnClickTab(PvpViewKind.Rank);
        CheckRemindReport();
        CheckRemindReward();
    }

    void OnClickTab(PvpViewKind kind)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        // Stored before any request starts, so the asynchronous callback in ShowRankTab can
        // compare against it.
        currentTab = kind;
        for (int i = 0; i < Tabs.Count; i++)
        {
            var btn = (Tabs[i]).GetComponent<PvpTabBtn>();
            if (btn)
            {
                btn.SetSelect(btn.Kind == kind);
            }
        }

        // Both cached views are hidden first; the chosen tab then reactivates its own view or
        // requests it from the server.
        if (pvpRankTabView)
        {
            pvpRankTabView.gameObject.SetActive(false);
        }
        if (pvpReportTabView)
        {
            pvpReportTabView.gameObject.SetActive(false);
        }
        switch (kind)
        {
            case PvpViewKind.Rank:
                ShowRankTab();
                break;
            case PvpViewKind.Report:
                ShowReportTab();
                break;
        }
    }

    void OnClickReward(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        var obj = PvpRewardView.Create();
        var view = obj.GetComponent<PvpRewardView>();
        // Lets the reward view refresh this panel's reward dot when it reports a change.
        view.OnUpdatePvpView += CheckRemindReward;
    }

    void OnStoreBtnClick(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        ContestStoreView.CreatePvpStoreView();
    }

    // 检查是否有新的的报告和战斗记录
    void CheckRemindReport()
    {
        // The dot is hidden first, so a failed check leaves it off.
        NGUITools.SetActive(RemindReportObj, false);
        if (RemindManager.instance.CheckPvpRemind())
        {
            NGUITools.SetActive(RemindReportObj, true);
        }
        if (OnUpdateContestView != null)
            OnUpdateContestView();
    }
    // 检查是否有可领取的奖励
    void CheckRemindReward()
    {
        NGUITools.SetActive(RemindRewardObj, false);
        if (RemindManager.instance.CheckPvpRewardRemind())
        {
            NGUITools.SetActive(RemindRewardObj, true);
        }
        if (OnUpdateContestView != null)
            OnUpdateContestView();
    }

    public void SetPvpCount(int count)
    {
        PvpDailyCount.text = string.Format(GlobalString.PvpDailyCount, count);
    }

    /// <summary>
    /// The list object is registered as newbie target 0 only when step 25 is in ignoreNewbieSteps.
    /// </summary>
    void SetListNewbieObj(GameObject obj)
    {
        if (!_newbieObject)
        {
            _newbieObject = gameObject.GetComponent<NewbieObject>();
        }
        if (DataStore.player.ignoreNewbieSteps != null && DataStore.player.ignoreNewbieSteps.Contains(25))
        {
            _newbieObject.SetObj(0, obj);
        }
    }

    /// <summary>
    /// Step 25 takes priority over 26; when neither is present, nothing runs.
    /// </summary>
    void RunNewbie()
    {
        if (_newbieObject != null && DataStore.player.ignoreNewbieSteps != null)
        {
            if (DataStore.player.ignoreNewbieSteps.Contains(25))
            {
                NewbieView.SetNewbieChapter(25);
            }
            else if (DataStore.player.ignoreNewbieSteps.Contains(26))
            {
                NewbieView.SetNewbieChapter(26);
            }
            else
                return;
            NewbieView.RunAndCheckNewbie(NewbieUIKind.PVPPanel, _newbieObject);
        }
    }

    void ShowRankTab()
    {
        // The refresh button is shown even when the stop board then blocks the list.
        ShowRefresh(true);
        // While the weekly stop window is active, the board covers the tab and no request is sent.
        if (checkStopPvpBoard(true))
            return;
        else if (pvpRankTabView != null)
        {
            pvpRankTabView.gameObject.SetActive(true);
        }
        else
        {
            ServerProxy.getPVPRankList((result, data) =>
            {
                if (result == Result.SUCCEED)
                {
                    // If a view already exists when the reply arrives, for example from an earlier
                    // request, it is destroyed so only one remains.
                    if (pvpRankTabView != null)
                        DestroyImmediate(pvpRankTabView.gameObject);
                    var rankObj = NGUITools.AddChild(gameObject, pvpRankPrefab);
                    pvpRankTabView = rankObj.GetComponent<PvpRankTabView>();
                    if (currentTab != PvpViewKind.Rank)
                        rankObj.SetActive(false);
                    pvpRankTabView.OnViewTeamMember += TrialRankPresenter.ViewMember;
                    pvpRankTabView.OnChallenge += OnChallenge;

                    object temp;
                    var tempData = data as Dictionary<string, object>;
                    // The list is filled only when both otherList and selfData are present;
                    // otherwise the view stays empty.
                    if (tempData.TryGetValue("otherList", out temp))
                    {
                        var pvpRankInfoList = Util.toList<PvpPlayerRank>(temp as System.Collections.Generic.List<object>);
                        if (tempData.TryGetValue("selfData", out temp))
                        {
                            DataStore.player.selfdataTmp = Util.convertObject<PvpPlayerRank>(temp);
                            pvpRankTabView.AddPvpPlayerRank(pvpRankInfoList, DataStore.player.selfdataTmp);
                            // The newbie target is taken one frame after AddPvpPlayerRank.
                            App.runAtNextFrame(() =>
                            {
                                SetListNewbieObj(pvpRankTabView.GetNewbieListObj());
                                RunNewbie();
                            });
                        }
                    }
                    if (tempData.TryGetValue("nextUpdateTime", out temp))
                    {
                        // A positive value here starts the countdown label in FixedUpdate.
                        DataStore.player.nextUpdateTime = Convert.ToInt64(temp);
                    }
                }
                else if (result != Result.ERR_HANDLED)
                {
                    object resultData;
                    var getData = data as Dictionary<string, object>;
                    if (getData.TryGetValue("reason", out resultData))
                    {
                        // A reason of -1 or -2 shows its message; any other reason shows nothing.
                        switch (Convert.ToInt32(resultData))
                        {
                            case -1:
                                SimpleMsgBox.ShowMsg(GlobalString.Text_PvpRestop);
                                break;
                            case -2:
                                SimpleMsgBox.ShowMsg(GlobalString.Text_NeedRequire);
                                break;
                        }
                    }
                    else
                    {
                        SimpleMsgBox.ShowMsg(result.ToString());
                    }
                }
            });
        }
    }

    void ShowReportTab()
    {
        // The Report tab has no refresh button and never shows the stop board.
        ShowRefresh(false);
        checkStopPvpBoard(false);
        if (pvpReportTabView != null)
        {
            pvpReportTabView.gameObject.SetActive(true);
        }
        else
        {
            ServerProxy.getPVPReportList((result, data) =>
            {
                if (result == Result.SUCCEED)
                {
                    var reportObj = NGUITools.AddChild(gameObject, pvpReportPrefab);
                    pvpReportTabView = reportObj.GetComponent<PvpReportTabView>();

                    var getData = data as Dictionary<string, object>;
                    object temp;
                    if (getData.TryGetValue("reportList", out temp))
                    {
                        // The list is stored in DataStore and saved locally before
                        // CheckRemindReport runs.
                        DataStore.player.PvpReportInfoList = Util.toList<PvpReportInfoData>(temp as System.Collections.Generic.List<object>);
                        pvpReportTabView.AddDatas(DataStore.player.PvpReportInfoList);
                        DataStore.player.SetLocalPvpReportList();
                        CheckRemindReport();
                    }

                }
                else if (result != Result.ERR_HANDLED)
                {
                    SimpleMsgBox.ShowMsg(result);
                }
            });
        }
    }

    /// <summary>
    /// With no tries left the refill dialog opens; otherwise the server pairs the fight, sending the
    /// opponent's team and the battle's seed, and the PvP battle scene starts.
    /// </summary>
    void OnChallenge(string targetAccount, int targetRank, string targetName)
    {
        App.playSound(AudioBox.instance.AdventureSound);
        if (DataStore.player.PVPRemainTimes <= 0)
        {
            RecoverDialogView.CreateRecoerPVP();
            return;
        }
        ServerProxy.enterPVP(targetAccount, targetRank, (result, data) =>
        {
            if (result == Result.OK)
            {
                var dic = data as Dictionary<string, object>;
                object obj;
                PlayDataMgr.Instance.ClearDatas();
                // Enemy slots are reset and sized to the squad maximum before team card i is
                // written to slot i.
                PlayDataMgr.Instance.enemyRoleDatas = new RoleData[Global.Max_Squad_Size_AWar];
                if (dic.TryGetValue("enemyPVPData", out obj))
                {
                    var enemy = Util.convertObject<PvpMatchData>(obj);
                    DataStore.player.SetEnemyShip(enemy.currentShip);
                    for (int i = 0; i < enemy.teamCards.Count; i++)
                    {
                        PlayDataMgr.Instance.SetEnemyRoleDatas((uint)i, enemy.teamCards[i], enemy.equipments, targetName,
                            enemy.cardSharedDatas, enemy.teamCards, enemy.team, enemy.battlePos);
                    }
                }
                if (dic.TryGetValue("randomKey", out obj))
                {
                    // The server's random key is stored on BattleController before the battle
                    // starts.
                    BattleController.arKey = Convert.ToInt32(obj);
                }
                // The battle starts even when the reply lacks either key.
                BattleController.enterPvpBattle(null);
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    void OnRefreshBtnClick(GameObject g)
    {
        // The cached rank view is destroyed, so ShowRankTab below must request a fresh list.
        if (pvpRankTabView != null)
            DestroyImmediate(pvpRankTabView.gameObject);

        if (pvpReportTabView != null)
        {
            // The report view is rebuilt from the server the next time its tab opens; the reminder
            // dot updates once UpdatePvpReportList calls back.
            DestroyImmediate(pvpReportTabView.gameObject);
            UpdateManager.instance.UpdatePvpReportList(() =>
            {
                CheckRemindReport();
            });
        }

        // The cooldown is set before ShowRankTab, so ShowRefresh there shows the button disabled
        // with its countdown label.
        RefreshCDTime = RefreshCDDefault;
        ShowRankTab();
    }

    void ShowRefresh(bool isShow)
    {
        if (isShow)
        {
            NGUITools.SetActive(RefreshBtn, true);
            // When the tab reappears mid-cooldown, the button stays disabled and the remaining
            // seconds stay visible.
            if (RefreshCDTime > 0f)
            {
                Util.enableButton(RefreshBtn, false);
                NGUITools.SetActive(RefreshCDLbl.cachedGameObject, true);
            }
            else
            {
                Util.enableButton(RefreshBtn, true);
                NGUITools.SetActive(RefreshCDLbl.cachedGameObject, false);
            }
        }
        else
        {
            NGUITools.SetActive(RefreshBtn, false);
            NGUITools.SetActive(RefreshCDLbl.cachedGameObject, false);
        }
    }

    bool checkStopPvpBoard(bool isShow)
    {
        // The board is always hidden first, so calling with false only hides it.
        NGUITools.SetActive(StopPvpBoard, false);
        if (isShow)
        {
            var timeNow = Util.longToDateTime(DataStore.serverTime);
            // Constant-table entry 86 is read as a DayOfWeek and entry 87 as an hour. For example,
            // with entries 0 and 20, a Sunday at 21:00 shows the board and a Sunday at 19:00 does
            // not.
            if (timeNow.DayOfWeek == (DayOfWeek)DataStore.GetConstantTabData(86) &&
                timeNow.Hour >= DataStore.GetConstantTabData(87))
            {
                NGUITools.SetActive(StopPvpBoard, true);
                return true;
            }
        }
        return false;
    }

    void FixedUpdate()
    {
        if (RefreshCDTime > 0f)
        {
            // Driven by fixed time steps, so the cooldown follows game time rather than wall-clock
            // time.
            RefreshCDTime -= Time.fixedDeltaTime;
            if (RefreshCDTime <= 0f)
            {
                Util.enableButton(RefreshBtn, true);
                NGUITools.SetActive(RefreshCDLbl.cachedGameObject, false);
            }
            // The label shows whole seconds by truncation, so 2.7 seconds left reads "2".
            RefreshCDLbl.text = ((int)RefreshCDTime).ToString();
        }
        if (0 < DataStore.player.nextUpdateTime)
        {
            var timeNow = Util.longToDateTime(DataStore.serverTime);
            var count = Util.longToDateTime(DataStore.player.nextUpdateTime).Subtract(timeNow);
            if (count.TotalSeconds <= 0)
            {
                // Once the update time has passed, the label holds at 0 minutes 0 seconds.
                nextUpdateTimeLbl.text = string.Format(GlobalString.Text_PvpRankUpdateTime, 0, 0);
            }
            else
            {
                // Uses the TimeSpan's Minutes and Seconds parts, so hours are dropped: 1 h 5 min
                // 30 s left shows 5 and 30.
                nextUpdateTimeLbl.text = string.Format(GlobalString.Text_PvpRankUpdateTime, count.Minutes, count.Seconds);
            }
        }
    }

}
