/*
 * Shows one quest stage's details in a panel that slides down from above, and lets the player
 * either sweep the stage instantly on the server or fetch allies and go to battle preparation.
 * Create builds the panel under "UI Root" only while no panel exists, sets the page kind from the
 * stage's tag and then calls SetData. Start then puts the panel offscreen and OnShow tweens it
 * into place. Both action buttons first pass CheckCanGo and CheckBagItemCardIsFull, which may open
 * a recovery or bag dialog and stop the action. OnDestroy clears the static Instance so a later
 * Create can build a new panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class QuestStageDetailView : MonoBehaviour {
    public GameObject SweepBtn;
    public GameObject MercenaryBtn;
    public GameObject CloseBtn;
    public List<ClearRewardItem> rewardItems;
    public List<UISprite> StarSprites;
    public UILabel StageNameLabel;
    public UILabel ChallengeCountLabel;
    public UILabel CostLabel;
    public UILabel PrestigeLabel;
    public UILabel DescriptionLabel;
    private IView view;
    private NewbieObject _newbieObject;
    private QuestPageType QuestType;
    
    /// <summary>
    /// The panel that is open now; Create does nothing while this is set.
    /// </summary>
    private static QuestStageDetailView Instance;

    QuestStageData stageData;
    
    public static void Create(int stageID) {
        // A second call while a panel is open is ignored, even for a different stageID.
        if (null == Instance) {
            var sd = DataStore.GetQuestStageData(stageID);
            if (sd == null) {
                Util.LogError("QuestStageDetailView stageData null:" + stageID);
                return;
            }
            
            GameObject g = GameObject.Find("UI Root");
            if (g == null) {
                Util.LogError("UI Root not found.");
                return;
            }
            
            GameObject prefab = Resources.Load("UI/Quest/QuestStageDetailPanel") as GameObject;
            if (null == prefab) {
                Util.LogError("could not load QuestStageDetailPanel prefab");
                return;
            }
            
            var obj = NGUITools.AddChild(g, prefab);
            var inst = obj.GetComponent<QuestStageDetailView>();
            if (inst) {
                QuestStageDetailView.Instance = inst;

                // Explore is used when the tag lookup returns null; this kind decides whether
                // challenge counts are checked and whether Sweep is shown.
                var t = QuestPageType.Explore;
                var tag = DataStore.GetQuestStageTag(sd.TagID);
                if (tag != null)
                    t = tag.Kind;

                // QuestType must be set before SetData, because SetData reads it to hide or enable
                // the Sweep button.
                inst.QuestType = t;
                inst.SetData(sd);
            }
        }
    }

    void OnDestroy() {
        Instance = null;
    }    

    void Awake() {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        
        UIEventListener.Get(SweepBtn).onClick += ClickSweep;
        UIEventListener.Get(MercenaryBtn).onClick += ClickMercenary;
        UIEventListener.Get(CloseBtn).onClick += ClickClose;
        
        // When the view system shows this view again, OnShow replays the slide-in; a back action
        // goes through OnClose.
        view = new View(gameObject, GlobalString.QuestStageDetail, null, null);
        view.OnShow += OnShow;
        view.OnBack += OnClose;
    }
    
    // Use this for initialization
    void Start () {
        // Starts 1280 units above centre so OnShow can slide the panel down to the origin;
        // ClickMercenary tweens it back to this same spot.
        transform.localPosition = new Vector3(0.0f, 1280.0f, 0.0f);
        OnShow();
    }
    
    void OnShow() {
        UpdateData();
        
        // The panel moves to the origin over 0.5 seconds; the newbie guide step for this view runs
        // one frame after the tween ends, unless newbie is 99, the value that also turns on the
        // bag checks.
        TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseInOutBack).OnComplete(delegate()
        {
            if (DataStore.player.newbie != 99)
            {
                App.runAtNextFrame(() =>
                {
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.QuestDetailView, _newbieObject, false, false);
                });
            }
        });
        HOTween.To(transform, 0.5f, parms);
    }
    
    /// <summary>
    /// Returns false with no stage. Kinds other than Explore need a remaining challenge count above
    /// zero, else the count recovery dialog opens. SP must then be at least Cost: with Cost 6 and
    /// SP 5 the SP recovery dialog opens and the action stops.
    /// </summary>
    bool CheckCanGo() {
        if (stageData == null)
            return false;
        
        if (QuestType != QuestPageType.Explore) {
            var count = GetChallengeCount();
            if (count <= 0) {
                RecoverDialogView.CreateRecoverQuestCnt(stageData.ID);
                return false;
            }
        }
        
        if (DataStore.player.SP < stageData.Cost) {
            RecoverDialogView.CreateRecoerSp();
            return false;
        }
        return true;
    }

    void ClickSweep(GameObject g) {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (!CheckCanGo())
            return;
        
        if (CheckBagItemCardIsFull())
            return;
        
        // Level, max SP and fighting power are read before the request so the callback can compare
        // them with the values after the sweep.
        uint OldLv = DataStore.player.Level;
        uint OldAp = DataStore.player.MaxSP;
        int OldBattleValue = DataStore.player.TotalFightingPoint; //计算战力变化：扫荡前战力
        ServerProxy.clearQuestInstantly(stageData.ID, (result, data) =>
        {
            if (result == Result.SUCCESS)
            {
                bool isShowRecommendSale = true;
                object responseData;
                Dictionary<string, object> res = data as Dictionary<string, object>;
                // If the response has no "exitStageAckData" entry, no reward or level-up view is
                // shown, but the recommended sale is still requested.
                if (res.TryGetValue("exitStageAckData", out responseData))
                {
                    ExitStageAckData exitStageAckData = Util.convertObject<ExitStageAckData>(responseData);
                    UpdateData();
                    int newBattleValue = DataStore.player.TotalFightingPoint; //计算战力变化：扫荡后战力
                    // The difference is not clamped: 1200 before and 1350 after passes 150, and a
                    // drop would pass a negative number.
                    newBattleValue -= OldBattleValue;//取战力变大值
                    SweepRewardView.Create(stageData.ID, exitStageAckData,newBattleValue);
                    uint NewLv = DataStore.player.Level;
                    uint NewAp = DataStore.player.MaxSP;
                    
                    // On a level-up, LevelUpUI is drawn 10 depth above this panel and the
                    // recommended sale is not requested.
                    if (NewLv > OldLv)
                    {
                        isShowRecommendSale = false;
                        LevelUpUI levelUp = LevelUpUI.Create(null);
                        if(levelUp)
                        {
                            levelUp.ShowLevelUp(OldLv, NewLv, OldAp, NewAp); 
                            levelUp.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 10;

                        }
                        
                        DataStore.player.notifyChanged();
                    }
                }
                if(isShowRecommendSale)
                {
                    PlayDataMgr.Instance.rquireRecommendSale(() =>
                    {
                        MainUI.instance.ShowActivitiesRecommendSale();
                    });
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                // Failures are shown in a message box, except ERR_HANDLED, which is left silent
                // here.
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    /// <summary>
    /// Returns true and opens a dialog when a bag is at or over its limit; the check runs only
    /// while newbie is 99. Cards are checked before items, so at most one dialog opens: 100 cards
    /// with a limit of 100 stops the action. The first callback does nothing; the second opens the
    /// matching bag on its Sell tab.
    /// </summary>
    bool CheckBagItemCardIsFull()
    {
        if (DataStore.player.newbie != 99)
            return false;
        
        if (DataStore.player.Cards.Count >= DataStore.GetCardMaxNum())
        {
            string msgCardFull = System.String.Format(GlobalString.Msg_CardFull, DataStore.player.Cards.Count, DataStore.GetCardMaxNum());
            SimpleMsgBox.ShowMsg(msgCardFull, 
                                () =>{
                
            },()=>{
                BagView.CreateCardBagView(BagTabKind.Sell);
            }, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_CharacterView, GlobalString.Ok);
            return true;
        }
            
        if (DataStore.player.Items.Count >= DataStore.GetItemMaxNum())
        {
            string msgItemFull = System.String.Format(GlobalString.Msg_ItemFull, DataStore.player.Items.Count, DataStore.GetItemMaxNum());
            SimpleMsgBox.ShowMsg(msgItemFull, ()=>{
                
            },()=>{
                BagView.CreatePropsBagView(BagTabKind.Sell);
            }, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_ItemBackpack, GlobalString.Ok);
            return true;
        }
        return false;
    }
    
    void ClickMercenary(GameObject g) {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (!CheckCanGo())
            return;

        if (CheckBagItemCardIsFull())
            return;

        // Allies are fetched first. On success the panel slides back up, and only after that tween
        // does the stage load, old mercenary data get cleared and battle preparation open.
        ServerProxy.getAllies((result) => {
            if (result == Result.SUCCESS) {
                TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0.0f, 1280.0f, 0.0f)).Ease(EaseType.EaseInOutBack).OnComplete(delegate() {
                    MapPlayCommonDefine.StaticDatas.LoadStage(stageData.ID);
                    PlayDataMgr.Instance.ClearMercenaryData();
                    // Only the first mercenary entry becomes a role; with none, no mercenary role
                    // is created.
                    if (MapPlayCommonDefine.StaticDatas.mercenaryDatas.Count > 0)
                        PlayDataMgr.Instance.CreateMercenaryRoleData(MapPlayCommonDefine.StaticDatas.mercenaryDatas[0]);

                    BattlePrepareUI.CreateShowData();
                });
                HOTween.To(transform, 0.5f, parms);
            } else {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }
    
    void ClickClose(GameObject g) {
        OnClose();
    }
    
    void OnClose() {
        App.playSound(AudioBox.instance.Close01Sound);
        view.Close();
    }

    /// <summary>
    /// Explore stages hide the challenge label, but its text is still refreshed from player data
    /// for every kind; ClickSweep calls this again after a sweep.
    /// </summary>
    void UpdateData() {
        switch (QuestType) {
        case QuestPageType.Explore:
            NGUITools.SetActive(ChallengeCountLabel.cachedGameObject, false);
            break;
        default:
            break;
        }
        ChallengeCountLabel.text = System.String.Format(GlobalString.QuestStageChallengeCount, GetChallengeCount());
    }

    private int GetChallengeCount() {
        return DataStore.player.GetStageChallengeCount(stageData.ID);
    }
    
    /// <summary>
    /// A null stage is ignored and the previous display stays as it was.
    /// </summary>
    public void SetData(QuestStageData stageData) {
        if (stageData == null)
            return;
        
        this.stageData = stageData;

        StageNameLabel.text = stageData.Name;
        CostLabel.text = System.String.Format(GlobalString.QuestStageAP, stageData.Cost);
        ChallengeCountLabel.text = System.String.Format(GlobalString.QuestStageChallengeCount, GetChallengeCount());
        DescriptionLabel.text = stageData.Description;
        PrestigeLabel.text = GlobalString.Text_RewardPlrEXP + stageData.RewardPlrExp;
        
        if (stageData.Rewards != null) {
            // Reward i goes to slot i, so an item that cannot be found leaves its slot untouched
            // instead of moving later rewards up; with 5 rewards and 4 slots the fifth is dropped.
            for(int i = 0; i < stageData.Rewards.Length ; ++i) {
                ItemData itemData = DataStore.GetItemData(stageData.Rewards[i]);
                if (itemData != null) {
                    if (i < rewardItems.Count) {
                        ClearRewardItem reward = rewardItems[i].GetComponent<ClearRewardItem>();
                        reward.SetData(itemData);
                        rewardItems[i].gameObject.SetActive(true);
                        reward.HintAct = (int ItemID)=>{
                            ItemHintView.CreateShowDataByID(ItemID, 1, 0, null,false);
                        };
                    }
                }
            }
        } 
        // Activity and Explore stages have no sweep. Other kinds enable Sweep only when the VIP
        // raid function is owned and the quest info has rank 3; when there is no quest info it
        // stays disabled.
        if (QuestType == QuestPageType.Activity || QuestType == QuestPageType.Explore) {
            NGUITools.SetActive(SweepBtn, false);
        } else {
            var btn = SweepBtn.GetComponent<UIButton>();
            
            var info = DataStore.player.GetQuestInfo(stageData.ID);
            if (info != null) {
                var funhas = DataStore.HasVIPFunction(DataStore.VipFuncType.RaidsFunction);
                if (funhas && info.rank == 3) {
                    btn.isEnabled = true;
                } else {
                    btn.isEnabled = false;
                }
            } else {
                btn.isEnabled = false;
            }
                
        }
    }
    
    /// <summary>
    /// Opens the item hint for the clicked reward's ItemID; does nothing if the object has no
    /// ClearRewardItem.
    /// </summary>
    void OnRewardItemClick(GameObject g) {
        ClearRewardItem clearRewardItem = g.GetComponent<ClearRewardItem>();
        if (clearRewardItem != null)
            ItemHintView.CreateShowDataByID(clearRewardItem.ItemID, 1, 0, null,false);;
    }
}
