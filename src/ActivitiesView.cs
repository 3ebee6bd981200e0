/*
 * Runs the activities screen: a strip of upper icons paired by index with lower pages, where each
 * lower page is an empty holder and its content prefab is built only while that page is centred.
 * Create (sale-event tabs, through ActivitiesPresenter) or CreateSpecialMeet (recommended-sale
 * offers) sets up the singleton view. CreateChild or CreateChild_SpecialMeet then fills
 * mUpperChildObj and mBelowChildObj, and SetCenterOnChild hooks the pager callbacks. When the
 * lower pager settles, DoDragAct destroys the old page's content and LoadPage builds the new one
 * two frames later. LateUpdate polls the selected page each frame, and RemoveChild drops a
 * finished offer and renumbers both lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Dialog.FriendshipSupport;

public class ActivitiesView : MonoBehaviour, IActivitiesView
{
    public UIScrollView UpperScrollViewComp;
    public UIGrid UpperGridComp;
    public UICenterOnChild UpperCenterOnChild;
    public GameObject UpperChildObj;

    public UIScrollView BelowScrollViewComp;
    public UIGrid BelowGridComp;
    public UICenterOnChild BelowCenterOnChild;

    public GameObject BelowMonthCardObj;
    public GameObject BelowListObj;
    public GameObject BelowExchangeObj;
    public GameObject BelowInviteCodeObj;
    public GameObject BelowAddEnergyObj;
    public GameObject BelowGiftCodeObj;
    public GameObject BelowRecommendSaleItemObj;
    public GameObject BelowRecommendSaleHeroObj;
    public GameObject BelowRecommendSaleTeachObj;
    /// <summary>
    /// Page prefab built for FriendshipSupport offers; GetBelowChildObj(RecommendSaleInfo) returns
    /// it.
    /// </summary>
    public GameObject FriendshipSupportPrefab;

    public GameObject DetailIntroObj;
    public UILabel DetailIntroLbl;

    public GameObject BelowSubChildSaleObj;
    public GameObject BelowSubChildRewardObj;
    public GameObject BelowSubChildInviteCodeObj;

    public UILabel NoSpecialMeetLbl;

    /// <summary>
    /// Empty holder prefab, instantiated once per lower page; a page's real content is added under
    /// it on load and destroyed on release.
    /// </summary>
    public GameObject actDataRoot;

    /// <summary>
    /// Raised by a tab's UpdateRemindAct after its icon's remind dot is recomputed. Create adds a
    /// handler with += on every call, so handlers build up while the same instance lives.
    /// </summary>
    public event Action OnUpdateMainUIRemind;

    private IView view;
    /// <summary>
    /// Static, so every view shares it; each Create replaces it with a presenter bound to the
    /// current instance.
    /// </summary>
    private static ActivitiesPresenter presenter;

    private bool isTouched;
    private Vector2 TouchPosBegin;

    /// <summary>
    /// Set true by CreateChild_SpecialMeet and false by CreateChild; loadPageData uses it to choose
    /// between offer pages and presenter-built tab pages.
    /// </summary>
    private bool IsMeet;
    /// <summary>
    /// Kind of page to open first; DoDragAct uses it once and clears it only when that kind is
    /// found in the presenter's list.
    /// </summary>
    private ActivitiesKind PrePageKind;

    private static ActivitiesView mInstance;
    /// <summary>
    /// Lazily instantiates the view prefab from Resources under "UI Root" on first access. It
    /// returns null, after logging, when the prefab is missing or can't be added. OnDestroy clears
    /// mInstance, so the next access builds a new view.
    /// </summary>
    private static ActivitiesView Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject UIRoot = GameObject.Find("UI Root");
                GameObject viewPrefab = Resources.Load("UI/Activities/ActivitiesView") as GameObject;
                if (viewPrefab == null)
                {
                    Util.LogError("could not load ActivitiesView prefab");
                    return null;
                }
                var obj = NGUITools.AddChild(UIRoot, viewPrefab);
                if (obj == null)
                {
                    Util.LogError("could not instantiate ActivitiesView view");
                    return null;
                }
                mInstance = obj.GetComponent<ActivitiesView>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Entry i of mBelowChildObj belongs to the upper icon whose ID is i, and both objects are
    /// named i.ToString(); RemoveChild renumbers both lists to keep this true.
    /// </summary>
    private List<TweenScaleIconChild> mUpperChildObj = new List<TweenScaleIconChild>();
    private List<ActivitiesBelowData> mBelowChildObj = new List<ActivitiesBelowData>();

    void Awake()
    {
        // The "no offers" label stays hidden until a build or a removal finds the offer list
        // empty.
        NGUITools.SetActive(NoSpecialMeetLbl.cachedGameObject, false);
    }

    void Start() { }

	void OnDestroy()
    {
        mInstance = null;
    }

    /// <summary>
    /// Index of the selected page, which is highlighted in the upper strip and polled by
    /// LateUpdate; -1 means none is selected. CurrentPageIdx is the page whose content is loaded,
    /// and -1 makes the next DoDragAct treat any centred page as new.
    /// </summary>
    int upperIdx = -1;
    int CurrentPageIdx = -1;

    /// <summary>
    /// Each frame, a selected page with an act gets it called with its tab data. Otherwise, if the
    /// page's content is loaded (its holder has children) and it has a RecommendSaleAct, a true
    /// result removes the page. This path does not take the offer out of DataStore's list, so the
    /// label appears only if that list is already empty.
    /// </summary>
    void LateUpdate()
    {
        if (mBelowChildObj.Count == 0 || upperIdx == -1 || upperIdx >= mBelowChildObj.Count) return;

        if (mBelowChildObj[upperIdx].act != null)
        {
            mBelowChildObj[upperIdx].act(mBelowChildObj[upperIdx].data);
        }
        else if (mBelowChildObj[upperIdx].parent.transform.childCount != 0)
        {
            if (mBelowChildObj[upperIdx].RecommendSaleAct != null)
            {
                bool isDelete = mBelowChildObj[upperIdx].RecommendSaleAct(mBelowChildObj[upperIdx].RecommendSaleData);
                if (isDelete)
                {
                    RemoveChild(upperIdx);

                    if (DataStore.player.RecommendSaleList.Count == 0)
                    {
                        NGUITools.SetActive(NoSpecialMeetLbl.cachedGameObject, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The returned GameObject is the singleton's root. presenter.Init() is passed to the View as
    /// its enumerator, and the detail overlay starts hidden.
    /// </summary>
    public static GameObject Create(Action onUpdateMainUIRemind, ActivitiesKind prePageKind = ActivitiesKind.NULL)
    {
        presenter = new ActivitiesPresenter(Instance);

        Instance.PrePageKind = prePageKind;
        Instance.OnUpdateMainUIRemind += onUpdateMainUIRemind;
        Instance.view = new View(Instance.gameObject, string.Empty, null, presenter.Init());
        Instance.DetailIntroObj.SetActive(false);

        return Instance.gameObject;
    }

    public void SetCenterOnChild() 
    {
        // The lower pager's finish drives page loading through DoDragAct. The upper pager's finish
        // turns its own centring off, so the icon strip scrolls freely until SetPosIdx turns it on
        // again.
        BelowCenterOnChild.onFinished = new SpringPanel.OnFinished(Instance.DoDragAct);
        UpperCenterOnChild.onFinished = new SpringPanel.OnFinished(Instance.UpperCenterFinished);
        // The pages are built after the pager's Start, so centring once now loads the first page
        // (or the PrePageKind page) through DoDragAct.
        BelowCenterOnChild.Recenter();
    }

    public static void CreateSpecialMeet()
    {
        // Builds nothing when a view already exists; otherwise Instance creates it. The steps then
        // run in order: background load, offer pages, hidden overlay and finally centring, which
        // loads the first page.
        if (mInstance != null) return;

        Instance.view = new View(Instance.gameObject, string.Empty, null, Instance.SpecialMeetInit());
        Instance.CreateChild_SpecialMeet();
        Instance.DetailIntroObj.SetActive(false);
        Instance.SetCenterOnChild();
    }

    /// <summary>
    /// Queues the "catalog_BG" background load and yields until the whole callback group has
    /// completed.
    /// </summary>
    IEnumerator SpecialMeetInit()
    {
        var group = new CallbackGroup();
        group.add<string, Texture2D>(AssetLoader.loadUiBackground, "catalog_BG", t => t);
        var wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
            yield return wait.Current;
    }

    /// <summary>
    /// Builds one upper icon and one empty lower page for each offer. Offers other than TEACH_EXP
    /// whose time is up are skipped, and idx counts only the kept offers. Example: with three
    /// offers and the second expired, pages 0 and 1 hold offers 0 and 2. The label is shown only
    /// when the list itself is empty, not when every offer is skipped.
    /// </summary>
    public void CreateChild_SpecialMeet()
    {
        if (UpperGridComp == null || BelowGridComp == null) return;

        IsMeet = true;

        if (DataStore.player.RecommendSaleList.Count != 0)
        {
            int idx = 0;

            for (int i = 0; i < DataStore.player.RecommendSaleList.Count; i++)
            {
                var data = DataStore.player.RecommendSaleList[i];
                TimeSpan ts;//剩餘時間
                if (data.type != RecommendSaleType.TEACH_EXP 
                    && DataStore.player.CheckRecommendTimeUp(data,out ts))
                     continue; //直接跳過時間已過的活動

                var UpperChild = NGUITools.AddChild(UpperGridComp.gameObject, UpperChildObj);
                UpperChild.name = idx.ToString();
                UpperChild.AddComponent<SlideSound>().Init(UpperScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
                var upperChild = UpperChild.GetComponent<TweenScaleIconChild>();
                upperChild.ID = idx;
                SetTweenSaleIconChild(upperChild, data);
                mUpperChildObj.Add(upperChild);

                var BelowChild = NGUITools.AddChild(BelowGridComp.gameObject, actDataRoot);
                BelowChild.name = idx.ToString();

                ActivitiesBelowData belowData = new ActivitiesBelowData();
                belowData.parent = BelowChild;
                belowData.obj = null;
                belowData.data = null;
                belowData.RecommendSaleData = data;
                belowData.index = idx;
                belowData.BelowScrollViewComp = BelowScrollViewComp;
                // With no act set, LateUpdate takes the recommend-sale branch for this page.
                // RecommendSaleAct is filled in later by SetBelowChildObj, once the page's content
                // is loaded.
                belowData.act = null;
                mBelowChildObj.Add(belowData);

                idx++;
            }
        }
        else
        {
            NGUITools.SetActive(NoSpecialMeetLbl.cachedGameObject, true);
        }
    }

    public void SetUIActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetTitle(string title)
    {
        view.HideBackTitle(() => view.ShowBackTitle(title));
    }

    /// <summary>
    /// Adds one tab per entry, with ID and name equal to the list index, and computes its remind
    /// dot at once. The lower holders stay empty until LoadPage builds their content through the
    /// presenter.
    /// </summary>
    public void CreateChild(List<SaleEventTabData> list, Action<SaleEventTabData, GameObject, ActivitiesBelowData> act)
    {
        if (UpperGridComp == null || BelowGridComp == null) return;
        IsMeet = false;

        if (list.Count != 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var UpperChild = NGUITools.AddChild(UpperGridComp.gameObject, UpperChildObj);
                UpperChild.name = i.ToString();
                var child = UpperChild.GetComponent<TweenScaleIconChild>();
                child.ID = i;
                SetTweenSaleIconChild(child, list[i]);
                UpperChild.AddComponent<SlideSound>().Init(UpperScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
                mUpperChildObj.Add(child);
                UpdateIconRemind(child, list[i]);

                var BelowChild = NGUITools.AddChild(BelowGridComp.gameObject, actDataRoot);
                BelowChild.name = i.ToString();
                
                ActivitiesBelowData belowData = new ActivitiesBelowData();
                belowData.parent = BelowChild;
                belowData.obj = null;
                belowData.data = list[i];
                belowData.index = i;
                belowData.BelowScrollViewComp = BelowScrollViewComp;
                // Captures this tab's icon and its page data, so a page can refresh only its own
                // dot before the main UI is told to recheck.
                belowData.UpdateRemindAct = () =>
                {
                    UpdateIconRemind(child, belowData.data);
                    if (OnUpdateMainUIRemind != null) OnUpdateMainUIRemind();
                };
                mBelowChildObj.Add(belowData);
            }
        }
    }
    
    /// <summary>
    /// The dot is hidden first and shown again only when the RemindManager check for the tab's
    /// Function returns true. Exchange pack, first recharge, gift code and any unlisted Function
    /// value have no check, so their dot stays off.
    /// </summary>
    private void UpdateIconRemind(TweenScaleIconChild child, SaleEventTabData data)
    {
        bool dirty = false;

        NGUITools.SetActive(child.RemindObj, false);

        switch (data.Function)
        {
            case (int)MonthCardKind.MONTH_CARD:
                dirty = RemindManager.instance.CheckMonthCardRemind();
                break;

            case (int)MonthCardKind.EXCHANGE_PACK:
                break;

            case (int)MonthCardKind.ACCUMULATION_DAYS:
                dirty = RemindManager.instance.CheckAllAccumulationDaysRemind(data);
                break;

            case (int)MonthCardKind.ACCUMULATION_RECHARGE:
                dirty = RemindManager.instance.CheckAllAccumulatioChargeRemind(data);
                break;

            case (int)MonthCardKind.FIRST_RECHARGE:
                break;

            case (int)MonthCardKind.CHARGE_AMOUNT:
                dirty = RemindManager.instance.CheckChargeAmountRemind(data);
                break;

            case (int)MonthCardKind.ACCUMULATION_CONSUME:
                dirty = RemindManager.instance.CheckAccumulationConsumeRemind(data);
                break;

            case (int)MonthCardKind.INVITE:
                dirty = RemindManager.instance.CheckInviteCodeRemind();
                break;

            case (int)MonthCardKind.ACCUMULATION_LOGIN:
                dirty = RemindManager.instance.CheckAccumulationLoginRemind(data);
                break;

            case (int)MonthCardKind.ADD_ENERGY:
                dirty = RemindManager.instance.CheckAddEnergyRemind();
                break;

            case (int)MonthCardKind.GIFTCODE:
                break;
        }

        if (dirty)
        {
            NGUITools.SetActive(child.RemindObj, true);
        }
    }

    /// <summary>
    /// Finds entries by ID and index rather than list position and removes the pair only when both
    /// exist. Example: pages 0, 1 and 2 with page 1 removed leave the old page 2 renumbered and
    /// renamed "1", which DoDragAct later parses back. The indices are reset so LateUpdate stops
    /// polling and the next settle loads whichever page is centred.
    /// </summary>
    private void RemoveChild(int childIdx)
    {
        var uppers = mUpperChildObj.Find(t => t.ID == childIdx);
        var belows = mBelowChildObj.Find(t => t.index == childIdx);

        if ((uppers != null)&&(belows != null))
        {
            mUpperChildObj.Remove(uppers);
            mBelowChildObj.Remove(belows);

            // The objects are destroyed immediately rather than deferred, so the grid
            // repositioning on the next frame no longer counts them.
            NGUITools.DestroyImmediate(uppers.gameObject);
            NGUITools.DestroyImmediate(belows.parent);

            //重新排序
            for (int i = 0; i < mUpperChildObj.Count; i++)
            {
                mUpperChildObj[i].ID = i;
                mUpperChildObj[i].name = i.ToString();
            }

            for (int i = 0; i < mBelowChildObj.Count; i++)
            {
                mBelowChildObj[i].index = i;
                mBelowChildObj[i].parent.name = i.ToString();
            }

        }

        CurrentPageIdx = -1;
        upperIdx = -1;

        App.runAtNextFrame(() =>
        {
            UpperGridComp.Reposition();
            BelowGridComp.Reposition();
        });
        
        NGUITools.SetActive(BelowScrollViewComp.gameObject, false);
        NGUITools.SetActive(BelowScrollViewComp.gameObject, true);
    }

    /// <summary>
    /// Initialises a loaded offer page and sets its CallUpdate as the RecommendSaleAct that
    /// LateUpdate polls. Items and heroes get a buy button plus an icon hint, TEACH_EXP gets single
    /// and double claim buttons, and FriendshipSupport goes through the sharing flow. Handlers are
    /// added with += to the newly built content.
    /// </summary>
    private void SetBelowChildObj(RecommendSaleInfo info, GameObject obj, ActivitiesBelowData belowData, int index)
    {
        ActivitiesRecommendSale recommendSaleChild = obj.GetComponent<ActivitiesRecommendSale>();
        recommendSaleChild.Init(ActivitiesRecommendSale.ActiveState.AtActivity, info);
        belowData.RecommendSaleAct = recommendSaleChild.CallUpdate;

        // Runs after a successful purchase or claim: it removes the page at the index it was
        // loaded with, takes the offer off the player's list, and shows the label exactly when
        // that list is now empty.
        Action BuySuccess = () =>
        {
            RemoveChild(index);
            DataStore.player.RecommendSaleList.Remove(info);
            NGUITools.SetActive(NoSpecialMeetLbl.cachedGameObject, (DataStore.player.RecommendSaleList.Count == 0));
        };

        switch (info.type)
        {
            case RecommendSaleType.SALE_ITEM:
                recommendSaleChild.BtnBuyAct += () => recommendSaleChild.BuyItem(info, BuySuccess);
                recommendSaleChild.IconAct += () => ItemHintView.CreateShowDataByID(info.Id, 1);
                break;

            case RecommendSaleType.SALE_HERO:
                recommendSaleChild.BtnBuyAct += () => recommendSaleChild.BuyItem(info, BuySuccess);
                recommendSaleChild.IconAct += () => CardDataController.ShowCardHintByID(info.Id);
                break;

            case RecommendSaleType.TEACH_EXP:
                recommendSaleChild.BtnBuyAct += () => recommendSaleChild.GetExp(info, false, BuySuccess);
                recommendSaleChild.BtnDoubleAct += () => recommendSaleChild.GetExp(info, true, BuySuccess);
				break;
            case RecommendSaleType.FriendshipSupport:
                recommendSaleChild.BtnBuyAct += () => processFBSharing(info, recommendSaleChild, BuySuccess);
                break;
        }
    }

    /// <summary>
    /// This and the next two wrappers differ only in the row prefab: each fills the parent page's
    /// grid with one row per element.
    /// </summary>
    public void CreateRewardSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildRewardObj, action);
    }

    public void CreateSaleSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildSaleObj, action);
    }

    public void CreateInviteCodeSubChild<T>(T[] list, ActivitiesInviteCodeObj parentObj, Action<T, GameObject> action)
    {
        CreateSubChild<T>(list, parentObj.GridComp, BelowSubChildInviteCodeObj, action);
    }

    /// <summary>
    /// Does nothing when the grid or row prefab is null; the list must not be null, because its
    /// Length is read. The action fills each new row, and the grid is repositioned once after all
    /// rows are added.
    /// </summary>
    private void CreateSubChild<T>(T[] list, UIGrid gridComp, GameObject childObj, Action<T, GameObject> action)
    {
        if (gridComp != null && childObj != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                GameObject obj = NGUITools.AddChild(gridComp.gameObject, childObj);
                if (action != null) action(list[i], obj);
            }
            gridComp.Reposition();
        }
    }
    
    /// <summary>
    /// Maps a tab's Function to its page prefab. All the list-style reward kinds share
    /// BelowListObj, and any unknown value falls back to the month-card page.
    /// </summary>
    private GameObject GetBelowChildObj(SaleEventTabData data)
    {
        switch (data.Function)
        {
            case (int)MonthCardKind.MONTH_CARD:
                return BelowMonthCardObj;

            case (int)MonthCardKind.EXCHANGE_PACK:
                return BelowExchangeObj;

            case (int)MonthCardKind.ACCUMULATION_RECHARGE:  //"累積儲值"
            case (int)MonthCardKind.ACCUMULATION_DAYS:      //"累積登入"
            case (int)MonthCardKind.FIRST_RECHARGE:         //"第一次儲值"
            case (int)MonthCardKind.CHARGE_AMOUNT:          //"直接儲值"
            case (int)MonthCardKind.ACCUMULATION_CONSUME:   //"累積消費"
            case (int)MonthCardKind.ACCUMULATION_LOGIN:     //"循環登入"
                return BelowListObj;

            case (int)MonthCardKind.INVITE:                 //"邀請碼"
                return BelowInviteCodeObj;

            case (int)MonthCardKind.ADD_ENERGY:             //"增加體力"
                return BelowAddEnergyObj;

            case (int)MonthCardKind.GIFTCODE:               //"兌換碼"
                return BelowGiftCodeObj;

            default:
                return BelowMonthCardObj;
        }
    }

    /// <summary>
    /// Unknown offer types fall back to the item page prefab.
    /// </summary>
    private GameObject GetBelowChildObj(RecommendSaleInfo data)
    {
        switch (data.type)
        {
            case RecommendSaleType.SALE_ITEM:
                return BelowRecommendSaleItemObj;

            case RecommendSaleType.SALE_HERO:
                return BelowRecommendSaleHeroObj;

            case RecommendSaleType.TEACH_EXP:
                return BelowRecommendSaleTeachObj;
            
            case RecommendSaleType.FriendshipSupport:
                return FriendshipSupportPrefab;
            default:
                return BelowRecommendSaleItemObj;
        }
    }

    /// <summary>
    /// Tapping the icon of the page that is already selected does nothing. Any other tap centres
    /// the lower pager on that page, and the pager's finish then loads it through DoDragAct.
    /// </summary>
    void SetTweenSaleIconChild(TweenScaleIconChild child, SaleEventTabData data)
    {
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_ACTIVITIES, data.Icon, child.IconSp);
        child.IconLbl.text = data.Name;
        child.SelectAct += (int idx) =>
        {
            if (upperIdx == idx) return;
            CenterOnChild(idx);
        };
    }

    void SetTweenSaleIconChild(TweenScaleIconChild child, RecommendSaleInfo data)
    {
        // Every offer shares one icon, and the label is chosen by offer type; a type not listed
        // keeps the prefab's text.
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_ACTIVITIES, "icon_activity_invitation", child.IconSp);
        switch(data.type)
        {
            case RecommendSaleType.SALE_ITEM:
                child.IconLbl.text = GlobalString.Text_SPItemSeller;
                break;

            case RecommendSaleType.SALE_HERO:
                child.IconLbl.text = GlobalString.Text_SPCharSeller;
                break;

            case RecommendSaleType.TEACH_EXP:
                child.IconLbl.text = GlobalString.Text_SPTeachSeller;
                break;
            case RecommendSaleType.FriendshipSupport:
                child.IconLbl.text = GlobalString.SPFriendshipSupportTitle;
                break;
        }
        child.SelectAct = (int idx) =>
        {
            if (upperIdx == idx) return;
            CenterOnChild(idx);
        };
    }

    void DoDragAct()
    {
        // The page index is parsed from the centred holder's name, which creation and RemoveChild
        // keep equal to its index; a name that doesn't parse is ignored. Example: centring "3"
        // while CurrentPageIdx is 1 releases page 1 and loads page 3.
        GameObject obj = BelowCenterOnChild.centeredObject;
        if (obj == null) return;

        int ID = -1;
        if (!int.TryParse(obj.name, out ID) || ID == -1) return;
        
        // On the first settle, the index of PrePageKind in the presenter's kind list replaces the
        // centred index. This sends the view straight to the requested tab.
        if (PrePageKind != ActivitiesKind.NULL)
        {
            int idx = presenter.Repository.GetActivitiesKindList().FindIndex(t => t.Function == (int)PrePageKind);
            if (idx != -1)
            {
                ID = idx;
                PrePageKind = ActivitiesKind.NULL;
            }
        }
        
        int temp = CurrentPageIdx;
        CurrentPageIdx = ID;

        if (temp != CurrentPageIdx)
        {
            releasePageData(temp);
            LoadPage();
        }
    }

    void UpperCenterFinished()
    {
        UpperCenterOnChild.enabled = false;
    }

    /// <summary>
    /// Flashes only the icon whose ID matches and runs the page's pageSelectAct. Unless isCenter is
    /// false, it also centres the upper strip, clamped near both ends. Indices 0–2 centre on icon
    /// 2, or reset the strip when fewer than three icons exist. The last three centre on icon
    /// Count-3, and others centre on their own icon. Example: with 10 icons, idx 8 is at least 7,
    /// so icon 7 is centred.
    /// </summary>
    public void SetPosIdx(int idx, bool isCenter = true)
    {
        // A page load still pending when the last offer's page was removed names a page that is gone.
        if (upperIdx == idx || idx >= mBelowChildObj.Count) return;

        upperIdx = idx;
        mUpperChildObj.ForEach(t =>
        {
            if (t.ID == idx) t.SetFlashActive(true);
            else t.SetFlashActive(false);
        });

        if (idx < mBelowChildObj.Count && mBelowChildObj[idx].BelowScrollViewComp != null && mBelowChildObj[idx].pageSelectAct != null)
        {
            mBelowChildObj[idx].pageSelectAct();
        }

        CenterOnChild(idx);

        if (!isCenter) return; //當滑動下面background時計算 上面icon對齊非要求運算

        UpperCenterOnChild.enabled = true;

        if (idx <= 2) //前三項
        {
            if (mUpperChildObj.Count >= 3) UpperCenterOnChild.CenterOn(mUpperChildObj[2].gameObject.transform);
            else UpperScrollViewComp.ResetPosition();
        }
        else if (idx >= (mUpperChildObj.Count - 3)) //最後三項
        {
            UpperCenterOnChild.CenterOn(mUpperChildObj[mUpperChildObj.Count - 3].gameObject.transform);
        }
        else
        {
            UpperCenterOnChild.CenterOn(mUpperChildObj[idx].gameObject.transform);
        }
    }

    /// <summary>
    /// idx must be a valid page index, because the list is indexed without a check.
    /// </summary>
    public void CenterOnChild(int idx)
    {
        BelowCenterOnChild.CenterOn(mBelowChildObj[idx].parent.transform);
    }

    /// <summary>
    /// Shows the loading icon and builds the page two frames later; loadPageData hides the icon
    /// again after building. CurrentPageIdx is read when the deferred call runs, so a page change
    /// in between loads the newer page.
    /// </summary>
    public void LoadPage()
    {
        LoadingTransition.ShowLoadingIcon(true);

        App.runAtNextFrame(() =>
        {
            App.runAtNextFrame(() =>
            {
                loadPageData(CurrentPageIdx);
                SetPosIdx(CurrentPageIdx);
            });
        });

    }

    /// <summary>
    /// Builds the content for one page under its holder and records it in that page's
    /// ActivitiesBelowData. Offer pages are wired by this view's SetBelowChildObj, and tab pages by
    /// the presenter's SetBelowChildObj. Once content exists, the holder's child count lets
    /// LateUpdate poll the page.
    /// </summary>
    private void loadPageData(int pageIdx)
    {
        if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count) return;
        
        if (IsMeet) //特別邀請
        {
            var data = mBelowChildObj[pageIdx].RecommendSaleData;
            GameObject belowObj = GetBelowChildObj(data);
            GameObject obj = NGUITools.AddChild(mBelowChildObj[pageIdx].parent, belowObj);
            obj.name = pageIdx.ToString();
            var belowData = mBelowChildObj[pageIdx];
            belowData.obj = obj;
            SetBelowChildObj(data, obj, belowData, pageIdx);
            obj.AddComponent<SlideSound>().Init(BelowScrollViewComp, null, AudioBox.instance.Slide03Sound);
        }
        else
        {
            if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count) return;
            // The presenter's kind list is indexed with the page index, so its order must match
            // the order the tabs were created in.
            var Datas = presenter.Repository.GetActivitiesKindList();
            GameObject belowObj = GetBelowChildObj(Datas[pageIdx]);
            GameObject obj = NGUITools.AddChild(mBelowChildObj[pageIdx].parent, belowObj);

            obj = mBelowChildObj[pageIdx].parent.transform.GetChild(0).gameObject;
            obj.name = pageIdx.ToString();
            obj.AddComponent<SlideSound>().Init(BelowScrollViewComp, null, AudioBox.instance.Slide03Sound);

            var belowData = mBelowChildObj[pageIdx];
            belowData.obj = obj;
            presenter.SetBelowChildObj(Datas[pageIdx], obj, belowData);
        }

        LoadingTransition.ShowLoadingIcon(false);
    }

    /// <summary>
    /// Destroys every content object under a page's holder, leaving the holder in the grid. The
    /// loop relies on each destroyed child leaving its parent at once, so childCount shrinks.
    /// </summary>
    private void releasePageData(int pageIdx)
    {
        if (pageIdx < 0 || pageIdx >= mBelowChildObj.Count) return;

        var trans = mBelowChildObj[pageIdx].parent.transform;

        while (trans.childCount > 0)
        {
            NGUITools.Destroy(trans.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Releases pages around CurrentPageIdx, chosen by the distance to pageIdx. Example: a
    /// difference of +2 releases the current page and the one before it, and a jump of more than 2
    /// releases all three. releasePageData ignores out-of-range indices.
    /// </summary>
    private void releaseNeighborPageData(int pageIdx)
    {
        int differ = pageIdx - CurrentPageIdx;
        int num = Math.Abs(differ);

        if (num > 2)
        {
            releasePageData(CurrentPageIdx - 1);
            releasePageData(CurrentPageIdx);
            releasePageData(CurrentPageIdx + 1);
        }
        else if (differ == -2)
        {
            releasePageData(CurrentPageIdx);
            releasePageData(CurrentPageIdx + 1);
        }
        else if (differ == -1)
        {
            releasePageData(CurrentPageIdx + 1);
        }
        else if (differ == 1)
        {
            releasePageData(CurrentPageIdx - 1);
        }
        else if (differ == 2)
        {
            releasePageData(CurrentPageIdx - 1);
            releasePageData(CurrentPageIdx);
        }
    }

    /// <summary>
    /// Loads one neighbour at either end and both neighbours in the middle. A neighbour index out
    /// of range is skipped by loadPageData.
    /// </summary>
    private void loadNeighborPageData(int pageIdx)
    {
        if (pageIdx == 0)
        {
            loadPageData(pageIdx + 1);
        }
        else if (pageIdx == mBelowChildObj.Count - 1)
        {
            loadPageData(mBelowChildObj.Count - 2);
        }
        else
        {
            loadPageData(pageIdx + 1);
            loadPageData(pageIdx - 1);
        }
    }

    /// <summary>
    /// Only a forward move loads anything, and it loads the pages strictly between the two.
    /// Example: current 1 and target 4 load pages 2 and 3.
    /// </summary>
    private void loadPreviousPageData(int pageIdx)
    {
        if (pageIdx > CurrentPageIdx)
        {
            for (int i = CurrentPageIdx + 1; i < pageIdx; i++)
            {
                loadPageData(i);
            }
        }
    }

    private void loadNextPageData(int pageIdx)
    {
        loadPageData(pageIdx + 1);
    }

    /// <summary>
    /// Shows the text in the overlay, which DoCloseDetailIntro hides again.
    /// </summary>
    public void DoOpenDetailIntro(string info)
    {
        DetailIntroLbl.text = info;
        DetailIntroObj.SetActive(true);
    }

    public static void processFBSharing(RecommendSaleInfo info, ActivitiesRecommendSale child, Action onSuccess)
    {
        // Any login type other than 1 closes the offer view and opens account binding instead of
        // sharing.
        if (Preferences.loginType != 1) 
        {
            child.CloseView();
            AccountBindingView.Create();
            return;
        }
        var linkUrl = GlobalString.FacebookSharingLink;

        FacebookDialog.feed(string.Empty, linkUrl,
            GlobalString.FacebookSharingName, GlobalString.FacebookSharingCaption,
            GlobalString.FacebookSharingDescription, GlobalString.FacebookSharingPicture,string.Empty,string.Empty,string.Empty,string.Empty,null,
            (string postId, Exception error) =>
            {
                // An empty post id means the share did not happen. A cancellation returns
                // silently, and any other error shows the failure message.
                if (string.IsNullOrEmpty(postId))
                {
                    if (error is System.OperationCanceledException) return;
                    CentralMsg.ShowMsg(GlobalString.FacebookSharingFailedMessage);
                    return;
                }

                // The server is sent the offer's current position in the player's list, looked up
                // after the share completes. onSuccess runs only once the server reports success,
                // and only the first granted item is shown.
                int idx = DataStore.player.RecommendSaleList.IndexOf(info);
                ServerProxy.getFBShareItem(idx, (result, gotItems) =>
                {
                    if (result != Result.SUCCEED)
                    {
                        SimpleMsgBox.ShowMsg(GlobalString.GetFacebookItemFailedMessage);
                        return;
                    }
                    
                    onSuccess();

                    if (gotItems != null && gotItems.Count > 0)
                    {
                        var got = gotItems[0];
                        var view = OpenTreasureView.ShowEffect(TreasureKind.Rare, got.ID, got.Num);
                        view.dialog.transform.localPosition = Vector3.zero;
                    }
                });
            }
        );
    }

    public void DoCloseDetailIntro()
    {
        App.playSound(AudioBox.instance.Close01Sound);
        DetailIntroObj.SetActive(false);
    }
}
