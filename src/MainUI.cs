/*
 * Drives the main lobby screen. It fills the player level, name, experience, SP and currency
 * labels from DataStore.player, keeps reminder markers in step with RemindManager, and sends the
 * bottom function buttons and side buttons to their pages. Awake and OnEnable store the component
 * in the static instance, so the static helpers (ChangePage, ShowSmallBtn, ShowBackTitle,
 * HideBackTitle, SetFuncBtnClick) can reach the live object. SwitchPage clears the ViewManager
 * stack, swaps the background and builds the new page root into currentPanel; if the top title bar
 * is showing, it waits for the bar to slide away first. OnPushView and OnPopView, hooked in Awake,
 * keep that title bar matched to the view stack.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using System;
public class MainUI : MonoBehaviour {
    const float tweenSpeed = 0.5f;
    public UILabel labelLV;
    public UILabel labelName;
    public UIProgressBar processBarExp;
    public UILabel ExpLbl;
    public UIProgressBar processBarSP;
    public UILabel SPLbl;
    public UILabel labelStoreCoin;
    public UILabel labelGameCoin;
    public UILabel labelPrestigeCoin;
    public UILabel labelTitle;
    public UILabel labelTitleOutline;

    public GameObject buttonMail;
    public GameObject buttonPresent;
    public GameObject buttonMessage;
    public GameObject buttonMeet;
    public GameObject buttonGoActivity;
    public GameObject buttonSavePoint;

    public GameObject RemindMail;
    public GameObject RemindPresent;
    public GameObject RemindRecommend;
    public GameObject RemindTown;
    public GameObject RemindContest;
    public GameObject RemindActivity;
    public GameObject RemindSavePoint;

    /// <summary>
    /// Every entry must carry a MainFuncBtn component: Start points each OnFunc at SwitchPage,
    /// SwitchPage lights the Outline whose Kind matches the new page, and SetFuncBtnClick enables
    /// or disables them all.
    /// </summary>
    public List<GameObject> FuncBtns;

    /// <summary>
    /// Colliders that SetFuncBtnClick switches on or off together with FuncBtns.
    /// </summary>
    public List<BoxCollider> ColliderBtns;

    public GameObject PlayerInfoBtn;
    public GameObject backBtn;
    public GameObject backTitleRoot;
    public GameObject SmallBtnGroupR;
    public GameObject SmallBtnGroupL;

    public GameObject uiRoot;
    public GameObject Background;

    public UIPanel ActivityPanel;

    public MarqueeCreate marqueeCreate;

    // 各導覽頁面的 Root GameObject
    private GameObject currentPanel;

    /// <summary>
    /// True from the moment ShowBackTitle starts its slide-in until HideBackTitle starts the
    /// slide-out. HideBackTitle reads it to decide whether a callback can run at once or must wait
    /// for the tween.
    /// </summary>
    private bool    showBackTitle = false;

    /// <summary>
    /// Starts as Store, so the SwitchPage(MainFuncKind.Home) call in Start does not hit the
    /// same-kind guard. The deferred closure in SwitchPage also compares against it, so a later
    /// switch replaces one that is still waiting on the title bar.
    /// </summary>
    private MainFuncKind mainFuncKind = MainFuncKind.Store;

    private NewbieObject _newbieObj;

    // Singleton reference
    public static MainUI instance = null;

    /// <summary>
    /// Kept so that repeated taps on the player info button create only one view while this
    /// reference is non-null.
    /// </summary>
    private PlayerInfoView PlayerInfoViewLink;

    /// <summary>
    /// Countdown in seconds. FixedUpdate resets it to 6 each time it reaches zero.
    /// </summary>
    private float RefreshSpTime = 0f;
    /// <summary>
    /// True shows the SP/MaxSP numbers, false shows the refill countdown in the SP label.
    /// </summary>
    private bool SpFlag = false;

    /// <summary>
    /// Last known mail list, replaced by UpdateMailInfo and by a successful mailbox request. A
    /// failed request keeps the previous list.
    /// </summary>
    private List<MailInfo> MailList = new List<MailInfo>() ;

    private Tweener  backTitleTweener;

    /// <summary>
    /// The static instance and the ViewManager push/pop callbacks are set here, ahead of Start, so
    /// that page creation in Start already reports to this object.
    /// </summary>
    void Awake () {
        uiRoot = NGUITools.GetRoot(gameObject);

        instance = this;
        ViewManager.createInstance();
        ViewManager.instance.OnPushView = OnPushView;
        ViewManager.instance.OnPopView = OnPopView;

        if (null == _newbieObj) {
            _newbieObj = gameObject.GetComponent<NewbieObject>();
        }

        // The flag is raised before UpdateMailInfo is called below.
        UpdateManager.instance.isUpdateMailInfo = true;

        // Starts the reminder refreshes. The mail, recommend-sale and contest markers are updated
        // in their request callbacks. The activity, explore and save-point checks run right away
        // with the data already held.
        Action CheckReminds = () => {

            UpdateManager.instance.UpdateMailInfo((mail)=> { MailList = mail; CheckRemind_Mail(); }); //右上

            UpdateManager.instance.UpdateRecommendSale(() => {
                CheckRemind_Recommend();
            });

			UpdateManager.instance.UpdatePvpReportList(() => {
				CheckRemind_Contest();
			});
			CheckRemind_Activity ();

            UpdateManager.instance.UpdateExploreRemind();

            CheckActiveSavePoint();

		};

        CheckReminds();
    }

    /// <summary>
    /// Static, so it works through instance. A MainUI must exist and every FuncBtns entry must have
    /// a MainFuncBtn.
    /// </summary>
    public static void SetFuncBtnClick(bool isEnable)
    {
        {
            MainFuncBtn btnComponent;
            for (int i = 0; i < instance.FuncBtns.Count; i++)
            {
                btnComponent = (MainFuncBtn)instance.FuncBtns[i].GetComponent<MainFuncBtn>();
                btnComponent.SetBtnEnable(isEnable);
            }
        }

        {
            BoxCollider collider;
            for (int i = 0; i < instance.ColliderBtns.Count; i++)
            {
                collider = (BoxCollider)instance.ColliderBtns[i];
                collider.enabled = isEnable;
            }
        }
    }

    // Use this for initialization
    void Start () {
        // Click handlers are bound here rather than in Awake. The referenced button objects must
        // be assigned in the scene.
        UIEventListener.Get(buttonMail).onClick = OnBtnMailClick;
        UIEventListener.Get(buttonPresent).onClick = OnBtnPresentClick;
        UIEventListener.Get(buttonMessage).onClick = OnBtnMessageClick;
        UIEventListener.Get(buttonMeet).onClick = OnBtnMeetClick;
        UIEventListener.Get(buttonGoActivity).onClick = OnGoActivityClick;
        UIEventListener.Get(backBtn).onClick = OnBack;
        UIEventListener.Get(buttonSavePoint).onClick = OnSavePointClick;

        // The banner loads asynchronously, so the icon may change after Start returns.
        SetActivityIcon();
        for (int i = 0; i < FuncBtns.Count; ++i)
        {
            FuncBtns[i].GetComponent<MainFuncBtn>().OnFunc = SwitchPage;
        }

        UIEventListener.Get(PlayerInfoBtn).onClick = OnPlayerInfoClick;

        // The tutorial view is created under the UI root and starts hidden.
        NewbieView.Create(uiRoot);
        NewbieView.SetShow(false, true);

        // Data is loaded and Home opened only when a session id already exists. Without one, the
        // labels keep their scene values until player.onChanged fires LoadData.
        if (!string.IsNullOrEmpty(DataStore.session.sid))
        {
            LoadData();
            SwitchPage(MainFuncKind.Home);
        }

        // Every change to player data re-runs LoadData. OnDestroy removes this subscription.
        DataStore.player.onChanged += LoadData;

        ServerProxy.updateFightingPoints(DataStore.player.TeamCardsFightingPoints, null);

    }

    /// <summary>
    /// Clears the static instance and the ViewManager callbacks, so later pushes, pops or static
    /// calls do not reach this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        _newbieObj = null;
        DataStore.player.onChanged -= LoadData;
        ViewManager.instance.OnPushView = null;
        ViewManager.instance.OnPopView = null;
    }

    /// <summary>
    /// While logged in, the SP label alternates every 6 seconds between SP/MaxSP and the refill
    /// countdown, but only while apRefillSeconds is positive; at zero it stays on the numbers.
    /// Example: with 725 refill seconds the label flips each 6 s; at 0 it shows, say, 40/40. SetSP
    /// is called on every fixed step, so this label always ends up showing FixedUpdate's choice.
    /// </summary>
    void FixedUpdate()
    {
        if (!DataStore.isLoggedIn) return;

        //行動力顯示切換
        RefreshSpTime -= Time.fixedDeltaTime;
        if (RefreshSpTime <= 0f)
        {
            RefreshSpTime = 6f;
            if (DataStore.player.apRefillSeconds > 0)
            {
                SpFlag = !SpFlag;
            }
            else
            {
                SpFlag = true;
            }
        }
        if(SpFlag)
        {
            SetSP(DataStore.player.SP, DataStore.player.MaxSP);
        }
        else
        {
            SetSP(DataStore.player.apRefillSeconds);
        }
    }

    /// <summary>
    /// Copies level, name, experience, SP and the three currencies into the labels, then refreshes
    /// the town reminder. Start calls it and so does DataStore.player.onChanged.
    /// </summary>
    void LoadData(){
		
        SetLV(DataStore.player.Level);
        SetName(DataStore.player.Name);
        SetExp(DataStore.player.Exp, DataStore.player.GetNextLvExp());
        SetSP(DataStore.player.SP, DataStore.player.MaxSP);
        SetStoreCoin(DataStore.player.StoreCoin);
        SetPrestigeCoin(DataStore.player.PirateCoin);
        SetGameCoin(DataStore.player.GameCoin);

        CheckRemind_Town();
    }

    /// <summary>
    /// 展開左右小按鈕區域
    /// </summary>
    /// <param name="b"></param>
    public static void ShowSmallBtn(bool b)
    {
        // Reminder markers are refreshed every time the side groups open or close.
        instance.CheckRemind_Mail();
        instance.CheckRemind_Present();
        instance.CheckRemind_Recommend();
        instance.CheckActiveSavePoint();

        // Open (b true) tweens both groups back to zero rotation. Closed turns the right group to
        // -60 and the left to +60 degrees about z. Both tweens are 0.5 s and linear.
        Vector3 pR = Vector3.zero;
        Vector3 pL = Vector3.zero;

        if (!b)
        {
            pR = Vector3.zero;
            pL = Vector3.zero;
            pR.z = -60;
            pL.z = 60;
        }

        TweenParms tp = new TweenParms().Ease(EaseType.Linear).Prop("localRotation", pR);
        HOTween.To(instance.SmallBtnGroupR.transform, 0.5f, tp);

        tp = new TweenParms().Ease(EaseType.Linear).Prop("localRotation", pL);
        HOTween.To(instance.SmallBtnGroupL.transform, 0.5f, tp);
    }

    // 導向商店頁面
    private void ShowStorePage(bool goToCharge)
    {
        // The store view must exist before SetGoToCharge, and its object becomes currentPanel so
        // the side buttons can hide it later.
        StoreView.Create(false);
        StoreView.Instance.SetGoToCharge(goToCharge);
		currentPanel = StoreView.Instance.gameObject;
	}

    public void SetLV(uint uiLV){ labelLV.text = uiLV.ToString(); }
    public void SetName(string sName) { labelName.text = sName; }
    /// <summary>
    /// Fill equals currentExp / nextLVExp. For example, 150 / 600 gives 0.25. A zero next-level
    /// value would divide by zero, so the bar is set to 0 instead, while the label still reads
    /// "150/0".
    /// </summary>
    public void SetExp(uint currentExp, uint nextLVExp) {
        if (nextLVExp == 0 )
        {
            Debug.Log("Can't find next LV Exp value!");
            processBarExp.value = 0;
        }
        else
        {
            processBarExp.value = (float)currentExp / (float)nextLVExp;
        }
        ExpLbl.text = currentExp.ToString() + "/" +  nextLVExp.ToString();
    }
    /// <summary>
    /// Same ratio as SetExp. For example, 30 of 50 SP gives a fill of 0.6, and a MaxSP of zero
    /// gives an empty bar.
    /// </summary>
    public void SetSP(uint currentSP, uint fullSP) {
        if (fullSP == 0) {
            Debug.Log ("Can't find current Max SP!");
            processBarSP.value = 0;
        } else {
            processBarSP.value = (float)currentSP / (float)fullSP;                
        }
        SPLbl.text = currentSP.ToString() + "/" + fullSP.ToString();
    }

    /// <summary>
    /// The remainder gives the seconds left until the next point. Example: ApRecoverTime 300 and
    /// 725 refill seconds give 125, shown as "2:5", because minutes and seconds are printed without
    /// padding. ApRecoverTime must be nonzero for the modulus.
    /// </summary>
    public void SetSP(long apRefillSeconds)
    {
        long restTime = apRefillSeconds % DataStore.serverConfig.ApRecoverTime;
        SPLbl.text = GlobalString.Text_RestoreTime + " " + (restTime / 60) + ":" + (restTime % 60);
    }

    public void SetStoreCoin(uint coin) { labelStoreCoin.text = coin.ToString(); }
    public void SetPrestigeCoin(uint coin) { labelPrestigeCoin.text = coin.ToString(); }
    public void SetGameCoin(uint coin) { labelGameCoin.text = coin.ToString(); }

    #region buttons 左下 5 大導覽按鈕

    /// <summary>
    /// Hides the current page, then asks the server for mail. On a non-Ok result, the box still
    /// opens with the list already cached. currentPanel must already be set by an earlier page
    /// switch.
    /// </summary>
    private void OnBtnMailClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        currentPanel.SetActive(false);

        ServerProxy.mailbox((Result result, List<MailInfo> mail) =>
        {
            if (Result.Ok == result)
            {
                MailList = mail;
            }
            MailBoxView.CreateMailBox(MailList);
        });
    }

    private void OnBtnPresentClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        currentPanel.SetActive(false);
        GiftBoxView.CreateGiftBox();
    }

    private void OnBtnMessageClick(GameObject gameObj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        currentPanel.SetActive(false);
        MenuUI.CreateShowData();
    }

    /// <summary>
    /// Switches the background to the activity art without changing mainFuncKind or clearing the
    /// view stack.
    /// </summary>
    private void OnBtnMeetClick(GameObject gameObj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        currentPanel.SetActive(false);
        ShowSmallBtn(false);
        SetBackground(MainFuncKind.Activity);
        ActivitiesView.CreateSpecialMeet();
    }

    /// <summary>
    /// Returns to Home first; this is a no-op when Home is already current with a shallow stack. It
    /// then hides that page, collapses the side buttons, opens QuestView with a reset presenter,
    /// and marks the quest page type as Activity.
    /// </summary>
    private void OnGoActivityClick(GameObject gameObj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        instance.SwitchPage(MainFuncKind.Home);
        instance.currentPanel.SetActive(false);
        ShowSmallBtn(false);

        GameObject go = QuestView.Create();
        QuestView rs = go.GetComponent<QuestView>();
        if (rs)
        {
            rs.ResetPresenter();
        }

        QuestPresenter.pageType = QuestPageType.Activity;
    }

    /// <summary>
    /// Opens the store with goToCharge set.
    /// </summary>
    private void OnSavePointClick(GameObject gameObj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        ChangePage(MainFuncKind.Store, true);
    }

    /// <summary>
    /// The first UITexture under the button's parent receives the banner, and only when the load
    /// returns a texture.
    /// </summary>
    private void SetActivityIcon()
    {
        AssetLoader.loadBanner("banner/ActiveBtnPic01.png", (Texture2D texture) =>
        {
            if (texture)
            {
                UITexture icon = buttonGoActivity.transform.parent.GetComponentInChildren<UITexture>();
                icon.mainTexture = texture;
            }
        });
    }

    #endregion

    /// <summary>
    /// Re-registers the singleton whenever the object is re-enabled.
    /// </summary>
    void OnEnable()
    {
        instance = this;
    }

    /// <summary>
    /// 切換顯示的頁面
    /// </summary>
    /// <param name="kind"></param>
    //切換小遊戲頁面使用
    public static void ChangePage(MainFuncKind kind, ActivitiesKind PrePageKind)
    {
        // Static entry points that all route to SwitchPage on the live instance. This overload
        // passes the activity page to return to.
        instance.SwitchPage(kind, PrePageKind);
    }

    public static void ChangePage(MainFuncKind kind, bool goToCharGe)
    {
        // Opens the store's charge section when kind is Store; other kinds ignore the flag.
        instance.SwitchPage(kind, ActivitiesKind.NULL, goToCharGe);
    }

    //switch from other app page with pagekind but with no pre activity page
    public static void ChangePage(MainFuncKind kind)
    {
        instance.SwitchPage(kind);
    }

    /// <summary>
    /// 導向關卡
    /// </summary>
    public static void ChangeToQuestPage()
    {
        // Leaves early, clearing App.ChangingUI, unless newbie equals 99 and the quest stage data
        // is loaded.
        if (DataStore.player.newbie != 99) {
			App.ChangingUI = false;
			return;
		}

        if(MapPlayCommonDefine.StaticDatas.questStageData == null)
        {
            App.ChangingUI = false;
            return;
        }

        // When daily attempts remain, QuestView opens on top of a hidden Home page. Otherwise the
        // first explore stage that CheckExploreStageOpen accepts opens the explore quest view.
        // With none, it falls back to Town, which SwitchPage may still refuse with the ship-system
        // message.
        if (MapPlayCommonDefine.StaticDatas.questStageData.DailyCount > 0)
        {
            instance.SwitchPage(MainFuncKind.Home);
            instance.currentPanel.SetActive(false);
            ShowSmallBtn(false);

            GameObject go = QuestView.Create();
        }
        else
        {
            // App.ChangingUI is cleared only on this branch; the daily-count branch leaves it
            // unchanged.
            App.ChangingUI = false;
            bool canGO = false;
            if (DataStore.player.Explore.Stage.Count > 0)
            {
                foreach(KeyValuePair<int,long> pair in DataStore.player.Explore.Stage)
                {
                    if (DataStore.player.CheckExploreStageOpen(pair.Value))
                    {
                        canGO = true;
                        break;
                    }
                }
            }

            if (canGO)
            {
                QuestView.CreateExploreQuestView();
                instance.currentPanel.SetActive(false);
            }
            else
            {
                instance.SwitchPage(MainFuncKind.Town);
            }
            ShowSmallBtn(false);
        }
        // Both branches end by showing pending friend-stage cards and any queued recommend-sale
        // popup.
        instance.ShowLaunchFStageCards();
        instance.ShowActivitiesRecommendSale();
    }

    /// <summary>
    /// Does nothing unless DataStore holds at least one launch stage card.
    /// </summary>
    private void ShowLaunchFStageCards()
    {
        if (DataStore.launchFStageCards == null || DataStore.launchFStageCards.Count == 0)
            return;

        PropsRepository propsRepo = new PropsRepository();
        propsRepo.ShowBattleEndFriendStageInfo();
    }

    /// <summary>
    /// 觸發新手教學
    /// </summary>
    public static void SetNewbie()
    {
        NewbieView.RunCurrentStep(instance._newbieObj);
    }

    private void SwitchPage(MainFuncKind kind)
    {
        SwitchPage(kind, ActivitiesKind.NULL);
    }

    /// <summary>
    /// Ignores a request for the page already shown when at most one view is stacked. With deeper
    /// stacks, the same kind is rebuilt so that pushed views are cleared.
    /// </summary>
    private void SwitchPage(MainFuncKind kind, ActivitiesKind PrePageKind, bool goToCharge = false)
    {
        if (mainFuncKind == kind && ViewManager.instance.Count <= 1) return;

        if (kind == MainFuncKind.Town) {
            PlayerInfo pi = DataStore.player;
            // Town opens only after tag 1001 is cleared to number 5 or beyond. Example: tag 1001
            // at number 4 shows the message and keeps the current page; tag 1002 at any number
            // passes.
            if (pi.LastClearTagIdx < 1001 || (pi.LastClearTagIdx == 1001 && pi.LastClearTagNum < 5)) {
				CentralMsg.ShowMsg(GlobalString.Msg_OpenShipSystem);
				return;
			}
		}

        // Set before the possibly deferred build, so the closure can tell whether a newer switch
        // has replaced this one.
        mainFuncKind = kind;

        // 底下 5 個按鈕
        for (int i = 0; i < FuncBtns.Count; ++i) {
            MainFuncBtn btn = FuncBtns[i].GetComponent<MainFuncBtn>();
            btn.Outline.SetActive(btn.Kind == kind);
        }

        // The stack is cleared before the new root is built, so the new page's push reaches
        // OnPushView on an empty stack.
        ViewManager.instance.Clear();

        SetBackground(kind);

		Action switchPage = () => {
            // Drops this build if another SwitchPage changed the kind while the title bar was
            // hiding.
            if (kind != mainFuncKind) return;

			switch (kind)
			{
			case MainFuncKind.Home: // 商店
				currentPanel = HomeUIController.Create();
				marqueeCreate.view.SetShowMarquee(true);
				break;
			case MainFuncKind.Team: // 隊伍
				currentPanel = TeamMenu.Create();
				marqueeCreate.view.SetShowMarquee(false);
				break;
			case MainFuncKind.Town: // 祕寶
				currentPanel = ExploreView.Create(); ;
				marqueeCreate.view.SetShowMarquee(true);
				break;
			case MainFuncKind.Contest: // 對戰
				currentPanel = ContestView.Create();
				// The contest view calls back into CheckRemind_Contest so its marker follows
				// contest changes.
				currentPanel.GetComponent<ContestView>().OnUpdateContestBtn += CheckRemind_Contest;
				marqueeCreate.view.SetShowMarquee(false);
				break;
			case MainFuncKind.Activity: // 活動
				currentPanel = ActivitiesView.Create(CheckRemind_Activity, PrePageKind);
				marqueeCreate.view.SetShowMarquee(false);
				break;
			case MainFuncKind.Store: // 商城
				// ShowStorePage sets currentPanel itself.
				ShowStorePage(goToCharge);
				marqueeCreate.view.SetShowMarquee(false);
				break;
			};

            // The side button groups stay open only on Home.
            ShowSmallBtn(kind == MainFuncKind.Home);
		};

        // A showing title bar is slid away first, and the page is built in the tween's completion
        // callback.
        if (showBackTitle) {
			HideBackTitle(() => {
				switchPage();
			});
		} else {
			switchPage();
		}
    }

    /// <summary>
    /// Picks a background by page kind, loads it asynchronously, and fades the Background object
    /// from alpha 0 to 1 over 0.5 s. The fade starts before the texture arrives.
    /// </summary>
    private void SetBackground(MainFuncKind kind) {
        string spriteName = string.Empty;
        switch (kind) {
            case MainFuncKind.Home:
                spriteName = "BG_for_UI";
                break;
            case MainFuncKind.Team:
                spriteName = "UI_bg_player";
                break;
            case MainFuncKind.Town:
                spriteName = "BG_VILLAGE";
                break;
            case MainFuncKind.Contest:
                spriteName = "BG_PVP";
                break;
            case MainFuncKind.Activity:
                spriteName = "catalog_BG";
                break;
            case MainFuncKind.Store:
                spriteName = "SAINT_PLACE_BG";
                break;
        }

        UITexture ut = Background.GetComponent<UITexture>();
        if (ut) {
            AssetLoader.loadUiBackground(spriteName, (Texture2D texture)=> {
                // Checked again because the UITexture can be destroyed before the load completes.
                if (ut) {
                    ut.mainTexture = texture;
                }
            });

            UIWidget widget = ut.GetComponent<UIWidget>();
            if (widget) {
                widget.alpha = 0f;
                TweenAlpha.Begin(Background, 0.5f, 1f);
            }
        }
    }

    #region view back title

    // 顯示上方標題列
    public static void ShowBackTitle(string title = "")
    {
        // The flag is set at once, before the tween. An empty title keeps the previous label text.
        // The bar slides to y 430, and its collider is enabled only when the slide ends.
        instance.showBackTitle = true;

        if (!string.IsNullOrEmpty(title)) {
            instance.labelTitle.text = title;
            instance.labelTitleOutline.text = title;
        }

        TweenParms tp = new TweenParms()
            .Ease(EaseType.EaseInOutBack, 0.5f)
            .Prop("localPosition", new Vector3(instance.backTitleRoot.transform.localPosition.x, 430, 0))
            .OnComplete(() => {
                BoxCollider co = instance.backTitleRoot.GetComponentInChildren<BoxCollider>();
                if (co) {
                    co.enabled = true;
                }
            });

        HOTween.To(instance.backTitleRoot.transform, 0.5f,tp);
    }

    // 隱藏上方標題列
    public static void HideBackTitle(Action callback = null)
    {
        // When the bar is already hidden, the callback runs synchronously. Otherwise the collider
        // is disabled first so the bar cannot be tapped during the slide to y 800, and the
        // callback waits for the tween to finish.
        if (!instance.showBackTitle) {
            if (callback != null) {
                callback();
            }
            return;
        }

        instance.showBackTitle = false;

        BoxCollider collider = instance.backTitleRoot.GetComponentInChildren<BoxCollider>();
        if (collider) {
            collider.enabled = false;
        }

        TweenParms tp = new TweenParms()
                        .Ease(EaseType.EaseInOutBack, 0.5f)
                        .Prop("localPosition", new Vector3(instance.backTitleRoot.transform.localPosition.x, 800, 0))
                        .OnComplete(() => {
                            if (callback != null) {
                                callback();
                            }
                        });

        instance.backTitleTweener = HOTween.To(instance.backTitleRoot.transform, 0.5f, tp);
    }

    #endregion

    /// <summary>
    /// Any visible title is hidden before the new view's title is shown. A view with an empty title
    /// leaves the bar hidden.
    /// </summary>
    void OnPushView(IView view)
    {
        string title = view.GetTitle();
        if (showBackTitle) {
            HideBackTitle(() => {
                if (!string.IsNullOrEmpty(title)) {
                    ShowBackTitle(view.GetTitle());
                }
            });
        } else if (!string.IsNullOrEmpty(title)) {
            ShowBackTitle(view.GetTitle());
        }
    }

    void OnPopView()
    {
        // With an empty stack this calls SwitchPage(Home), which returns without rebuilding when
        // Home is already the current kind. Otherwise the new top view gets its title and is shown
        // again.
        Action backView = () => {
            if (ViewManager.instance.Count == 0) {
                SwitchPage(MainFuncKind.Home);
            } else {
                IView pv = ViewManager.instance.GetTopView();
                if (pv != null) {
                    string title = pv.GetTitle();
                    if (!string.IsNullOrEmpty(title)) {
                        pv.ShowBackTitle(title);
                    }
                    pv.Show();
                }
            }
        };

        if (showBackTitle) {
            HideBackTitle(() => {
                backView();
            });
        } else {
            backView();
        }
    }

    /// <summary>
    /// Plays the back sound and hands the press to the top view; nothing else happens when the
    /// stack is empty.
    /// </summary>
    void OnBack(GameObject g)
    {
        App.playSound(AudioBox.instance.BackBtnSound);

        IView pv = ViewManager.instance.GetTopView();
        if (pv != null) {
            pv.Back();
        }
    }

    private void OnPlayerInfoClick(GameObject obj)
    {
        if (PlayerInfoViewLink == null)
        {
            PlayerInfoViewLink = PlayerInfoView.CreatePlayerInfoView();
        }
    }

    /// <summary>
    /// 通行證(推薦購買)彈窗
    /// </summary>
    public void ShowActivitiesRecommendSale()
    {
        // The pending event is taken and nulled before anything is shown, so each event appears at
        // most once. An unmatched type or a missing prefab logs an error and stops.
        if (DataStore.player.RecommendSaleEvent == null)
            return;

        RecommendSaleInfo info = DataStore.player.RecommendSaleEvent;
        DataStore.player.RecommendSaleEvent = null;

        GameObject view = null;
        switch (info.type)
        {
            case RecommendSaleType.SALE_ITEM:
                view = Resources.Load("UI/Activities/ActivitiesRecommendSaleItem") as GameObject;
                break;
            case RecommendSaleType.SALE_HERO:
                view = Resources.Load("UI/Activities/ActivitiesRecommendSaleHero") as GameObject;
                break;
            case RecommendSaleType.TEACH_EXP:
                view = Resources.Load("UI/Activities/ActivitiesRecommendSaleTeach") as GameObject;
                break;
            case RecommendSaleType.FriendshipSupport:
                view = Resources.Load("UI/Activities/ActivitiesFriendshipSupport") as GameObject;
                break;
        }

        if (view == null)
        {
            DataStore.player.RecommendSaleEvent = null;
            Util.LogError("could not Activities prefab");
            return;
        }

        // The prefab is instantiated under ActivityPanel and initialised for the after-fight
        // state.
        GameObject go = ShowAtActivityPanel(view);
        ActivitiesRecommendSale link = go.GetComponent<ActivitiesRecommendSale>();
        link.Init(ActivitiesRecommendSale.ActiveState.AfterFight, info, true);

        //購買成功
        Action BuySuccess = () => {
            DataStore.player.RecommendSaleList.Remove(info);
            link.CloseView();
        };

        switch (info.type)
        {
            case RecommendSaleType.SALE_ITEM:
                link.BtnBuyAct += () => {
                    // Item and hero offers share the buy flow; their icons open different hint
                    // views after collapsing the side buttons.
                    link.BuyItem(info, () => {
                        BuySuccess();
                    });
                };
                link.IconAct += ()=>{
                    ShowSmallBtn(false);
                    ItemHintView.CreateShowDataByID(info.Id, 1);
                };
                break;
            case RecommendSaleType.SALE_HERO:
                link.BtnBuyAct += () => {
                    link.BuyItem(info, () => {
                        BuySuccess();
                    });
                };
                link.IconAct += () => {
                    ShowSmallBtn(false);
                    CardDataController.ShowCardHintByID(info.Id,0,1);
                };
                break;
            case RecommendSaleType.TEACH_EXP:
                link.BtnBuyAct += () => {
                    // The buy button claims with the double flag false and the double button
                    // claims with it true; both finish through BuySuccess.
                    link.GetExp(info, false, () => {
                        BuySuccess();
                    });
                };
                link.BtnDoubleAct += () => {
                    link.GetExp(info, true, () => {
                        BuySuccess();
                    });
                };
                break;
            case RecommendSaleType.FriendshipSupport:
                link.BtnBuyAct += () => {
                    //跳轉分享至 FB
                    if (Preferences.loginType != 1)
                        link.CloseView();
                    
                    ActivitiesView.processFBSharing(info, link, BuySuccess);

                };
                break;
        }

        //確定
        link.BtnYesAct += () => {
            link.CloseView();
        };
    }

    /// <summary>
    /// Sets every UIPanel in the new child to one depth above ActivityPanel with the same
    /// sortingOrder, so it draws above the panel. Example: panel depth 10 gives children depth 11.
    /// </summary>
    public GameObject ShowAtActivityPanel(GameObject prefab) {
        GameObject obj = NGUITools.AddChild(ActivityPanel.cachedGameObject, prefab);

        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panels.Length; i++) {
            panels[i].depth = ActivityPanel.depth + 1;
            panels[i].sortingOrder = ActivityPanel.sortingOrder;
        }
        return obj;
    }

    private void CheckRemind_Mail()
    {
        // Each reminder check hides its marker first and shows it again only when RemindManager
        // reports something, so the marker matches the latest check.
        NGUITools.SetActive(RemindMail, false);
        if (RemindManager.instance.CheckMail(MailList))
        {
            NGUITools.SetActive(RemindMail, true);
        }
    }

    private void CheckRemind_Recommend()
    {
        NGUITools.SetActive(RemindRecommend, false);
        if (RemindManager.instance.CheckRecommendSale())
        {
            NGUITools.SetActive(RemindRecommend, true);
        }
    }

    private void CheckRemind_Present()
    {
        NGUITools.SetActive(RemindPresent, false);
        if (RemindManager.instance.CheckPresent())
        {
            NGUITools.SetActive(RemindPresent, true);
        }
    }

    bool CheckRemind_Town()
    {
        // The town and contest checks also return whether the marker was shown.
        NGUITools.SetActive(instance.RemindTown, false);
        if (RemindManager.instance.CheckTownRemind())
        {
            NGUITools.SetActive(instance.RemindTown, true);
            return true;
        }
        return false;
    }

    bool CheckRemind_Contest()
    {
        NGUITools.SetActive(instance.RemindContest, false);
        if (RemindManager.instance.CheckPvpRemind())
        {
            NGUITools.SetActive(instance.RemindContest, true);
            return true;
        }
        return false;
    }

    void CheckRemind_Activity() {
		NGUITools.SetActive(instance.RemindActivity, false);
		if(RemindManager.instance.CheckAllActivitiesRemind())
		{
			NGUITools.SetActive(instance.RemindActivity, true);
		}
	}  

    void CheckActiveSavePoint()
    {
        // The save-point marker stays visible until the player has made a first charge.
        NGUITools.SetActive(instance.RemindSavePoint, !DataStore.player.HadFirstCharge);
    }
    /// <summary>
    /// Escape acts only when newbie is 99 and no story is playing. An open message box is closed
    /// first. Otherwise a top view whose parent is HomeUIController asks to quit, and any other
    /// view goes back unless it is loading. At least one view must be on the stack.
    /// </summary>
    void Update()
    {
        //Android的返回鍵
        if (Input.GetKeyDown(KeyCode.Escape) && DataStore.player.newbie == 99 && !StoryView.IsPlaying)
        {
            if (SimpleMsgBox.IsShow)
            {
                SimpleMsgBox.HideMsgBox();
                return;
            }

            IView pv = ViewManager.instance.GetTopView();
            if (pv.GetParent() is HomeUIController)
            {
                SimpleMsgBox.ShowMsg(GlobalString.AskQuitGame , () => { Application.Quit();}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
            }
            else if (!pv.IsLoading)
            {
                pv.Back();
            }
        }

    }
}
