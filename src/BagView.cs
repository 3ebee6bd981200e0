/*
 * Builds one screen shared by the card, props and equipment bags and wires it to the presenter of
 * that bag. A Create* method instantiates the prefab under "UI Root", gives the presenter's
 * preload and row fillers to the view's fields, and subscribes the presenter's handlers to the
 * view's events. All of this happens in that same call, before Unity runs Start, so Start finds
 * them set. Start hooks up the buttons and wraps, and wraps the object in a View whose show event
 * opens the start tab once. The presenter then drives the screen through the IBagView methods
 * below: choose templates, set wrap bounds, build or refresh the seven pooled rows.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The bag screen (UI/Bag/BagView) the card, props and equipment bags share: three tabs (the list,
/// the fragments, the sell page), each a wrapped list of pooled rows that the bag's presenter fills.
/// The rows of a tab are cloned from the template the presenter picks for it.
/// </summary>
public class BagView : MonoBehaviour, IBagView
{
    /// <summary>
    /// Number of pooled rows built per tab. Lists with fewer items than this also get scrolling
    /// turned off once they fit.
    /// </summary>
    private const int MAX_CHILD_NUM = 7;

    public event Action OnShow;
    public event Action<int> OnChangeTab;
    /// <summary>
    /// Each refresh handler gets a pooled row and refills it from the data index that row holds
    /// now.
    /// </summary>
    public event Func<GameObject, bool> OnRenewNormalChild;
    public event Func<GameObject, bool> OnRenewFragmentChild;
    public event Func<GameObject, bool> OnRenewSellChild;
    public event Action OnSelectSellRank;
    public event Action OnNumInfoChange;
    public event Action OnSell;
    public event Action OnSorting;

    public UITexture BgTexture;

    public GameObject[] TabBtnObj;
    public UILabel[] TabLbl;
    public GameObject[] TabSelectObj;
    public GameObject[] TabRemindObj;

    public GameObject NormalRoot;
    public UIScrollView NormalScrollView;
    public UIWrapContent NormalWrapContent;
    public GameObject FragmentRoot;
    public UIScrollView FragmentScrollView;
    public UIWrapContent FragmentWrapContent;
    public GameObject SellRoot;
    public UIScrollView SellScrollView;
    public UIWrapContent SellWrapContent;

    // Row templates: partner and equipment rows, fragment rows, card and equipment sell rows, prop
    // rows and prop sell rows.
    public GameObject CardListChildObj;
    public GameObject CombineChildObj;
    public GameObject DisassembleChildObj;
    public GameObject PropsChildObj;
    public GameObject PropDisassembleChildObj;

    public GameObject SellSubRoot;
    public UILabel SelectNumLbl;
    public UILabel SelectPriceLbl;
    public GameObject SellBtnObj;
    public GameObject SellRankBtnObj;
    public GameObject SortingBtnObj;
    public UILabel FilterLbl;
    public UILabel PageNumLbl;

    private IView view;
    private NewbieObject _newbieObject;
    private SelectAmountBox mAmountBox;
    /// <summary>
    /// Stays None unless a Create method passes a tab; DoShow reads it on the first show only.
    /// </summary>
    private BagTabKind mStartTab = BagTabKind.None;
    private bool mIsShown;

    /// <summary>
    /// The presenter's Init coroutine; Start hands it to the View as that screen's preload.
    /// </summary>
    private IEnumerator mPreload;
    /// <summary>
    /// Row fillers that take a row and its data index; a tab's wrap and InitChild call them.
    /// </summary>
    private Action<GameObject, int> mSetNormalChild;
    private Action<GameObject, int> mSetFragmentChild;
    private Action<GameObject, int> mSetSellChild;

    /// <summary>
    /// The pooled rows of each tab; InitChild destroys and rebuilds them when a template is chosen.
    /// </summary>
    private BetterList<GameObject> mNormalChild = new BetterList<GameObject>();
    private BetterList<GameObject> mFragmentChild = new BetterList<GameObject>();
    private BetterList<GameObject> mSellChild = new BetterList<GameObject>();

    /// <summary>
    /// Returns null and logs an error if the prefab can't be loaded or added, and every
    /// Create*BagView then stops with nothing wired.
    /// </summary>
    private static BagView Create(BagTabKind kind)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Bag/BagView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load BagView prefab");
            return null;
        }
        GameObject obj = NGUITools.AddChild(uiRoot, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate BagView");
            return null;
        }
        BagView bag = obj.GetComponent<BagView>();
        // Set right after instantiation, so the value is in place before Start and the first
        // DoShow run.
        bag.mStartTab = kind;
        return bag;
    }

    /// <summary>
    /// The partners: cards, card fragments and the cards to sell. kind is the tab to open on, None
    /// for the list.
    /// </summary>
    public static void CreateCardBagView(BagTabKind kind)
    {
        BagView bag = Create(kind);
        if (bag == null)
            return;
        BagViewCardPresenter presenter = new BagViewCardPresenter(bag);
        // Init is only called here to get the coroutine; the View built in Start runs it.
        bag.mPreload = presenter.Init();
        bag.mSetNormalChild = presenter.OnSetNormalChild;
        bag.mSetFragmentChild = presenter.OnSetFragmentChild;
        bag.mSetSellChild = presenter.OnSetSellChild;
        bag.OnShow += presenter.OnShow;
        bag.OnChangeTab += presenter.ChangeTab;
        bag.OnRenewNormalChild += presenter.OnRenewNormalChild;
        bag.OnRenewFragmentChild += presenter.OnRenewFragmentChild;
        bag.OnRenewSellChild += presenter.OnRenewSellChild;
        bag.OnSelectSellRank += presenter.DoSelectRank;
        bag.OnSell += presenter.DoSellOk;
        bag.OnSorting += presenter.OnSorting;
        bag.OnNumInfoChange += presenter.OnNumInfoChange;
    }

    /// <summary>
    /// The props: items to use, item and stage fragments, and the items to sell by amount.
    /// </summary>
    public static void CreatePropsBagView(BagTabKind kind)
    {
        BagView bag = Create(kind);
        if (bag == null)
            return;
        BagViewPropsPresenter presenter = new BagViewPropsPresenter(bag);
        bag.mPreload = presenter.Init();
        bag.mSetNormalChild = presenter.OnSetNormalChild;
        bag.mSetFragmentChild = presenter.OnSetFragmentChild;
        bag.mSetSellChild = presenter.OnSetSellChild;
        // The props bag adds no handler for the sell-rank and sorting buttons, and its sell button
        // calls DoSellAct rather than DoSellOk.
        bag.OnShow += presenter.OnShow;
        bag.OnChangeTab += presenter.ChangeTab;
        bag.OnRenewNormalChild += presenter.OnRenewNormalChild;
        bag.OnRenewFragmentChild += presenter.OnRenewFragmentChild;
        bag.OnRenewSellChild += presenter.OnRenewSellChild;
        bag.OnSell += presenter.DoSellAct;
        bag.OnNumInfoChange += presenter.OnNumInfoChange;
    }

    /// <summary>
    /// The equipment: items to level and refine, equipment fragments, and the items to decompose.
    /// </summary>
    public static void CreateEquipmentBagView(BagTabKind kind)
    {
        BagView bag = Create(kind);
        if (bag == null)
            return;
        BagViewEquipPresenter presenter = new BagViewEquipPresenter(bag);
        bag.mPreload = presenter.Init();
        bag.mSetNormalChild = presenter.OnSetNormalChild;
        bag.mSetFragmentChild = presenter.OnSetFragmentChild;
        bag.mSetSellChild = presenter.OnSetSellChild;
        bag.OnShow += presenter.OnShow;
        bag.OnChangeTab += presenter.ChangeTab;
        bag.OnRenewNormalChild += presenter.OnRenewNormalChild;
        bag.OnRenewFragmentChild += presenter.OnRenewFragmentChild;
        bag.OnRenewSellChild += presenter.OnRenewSellChild;
        bag.OnSelectSellRank += presenter.DoSelectRank;
        bag.OnSell += presenter.DoSellOk;
        bag.OnSorting += presenter.OnSorting;
        bag.OnNumInfoChange += presenter.OnNumInfoChange;
    }

    void Start()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        for (int i = 0; i < TabBtnObj.Length; i++)
        {
            // Copied into a local first: a C# for variable is shared by every closure, so without
            // the copy each tab button would report TabBtnObj.Length.
            int tab = i;
            UIEventListener.Get(TabBtnObj[i]).onClick = (go) => DoChangeTab(tab);
        }
        UIEventListener.Get(SellBtnObj).onClick = (go) => Util.trigger(OnSell);
        UIEventListener.Get(SellRankBtnObj).onClick = (go) => Util.trigger(OnSelectSellRank);
        UIEventListener.Get(SortingBtnObj).onClick = (go) => Util.trigger(OnSorting);

        // The filler is read through a lambda each time a row is initialized, so the field's value
        // is used when the row is filled, not the value it held when Start ran.
        InitWrap(NormalWrapContent, () => mSetNormalChild);
        InitWrap(FragmentWrapContent, () => mSetFragmentChild);
        InitWrap(SellWrapContent, () => mSetSellChild);

        // Any change to the player's data tells the presenter to redraw its counts. OnDestroy
        // takes the handler off again; otherwise the player object would keep calling into a
        // destroyed screen.
        DataStore.player.onChanged += NumInfoChange;

        // The View owns the showing of this screen; DoShow runs when it shows.
        view = new View(gameObject, string.Empty, null, mPreload);
        view.OnShow += DoShow;
    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= NumInfoChange;
    }

    /// <summary>
    /// The wrap counts rows down from 0 to its negative minIndex, so a row's data index is the
    /// absolute value.
    /// </summary>
    void InitWrap(UIWrapContent wrap, Func<Action<GameObject, int>> setChild)
    {
        wrap.onInitializeItem = (GameObject obj, int wrapIndex, int realIndex) => {
            Action<GameObject, int> act = setChild();
            // A row whose tab has no filler yet is left as it is.
            if (act != null)
                act(obj, Math.Abs(realIndex));
        };
    }

    void DoShow()
    {
        gameObject.SetActive(true);
        // Presenters hear OnShow on every show, always before the one-time tab change below.
        Util.trigger(OnShow);
        // The first show opens the tab the bag was asked for.
        if (!mIsShown)
        {
            mIsShown = true;
            if (mStartTab != BagTabKind.None)
                Util.trigger(OnChangeTab, (int)mStartTab);
        }
    }

    void DoChangeTab(int tab)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        Util.trigger(OnChangeTab, tab);
    }

    void NumInfoChange()
    {
        Util.trigger(OnNumInfoChange);
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    public void SetTabLbl(string listStr, string materialStr, string sellStr)
    {
        TabLbl[0].text = listStr;
        TabLbl[1].text = materialStr;
        TabLbl[2].text = sellStr;
    }

    /// <summary>
    /// Closes the screen on top of the stack: a picker opened over this one, or this one itself.
    /// </summary>
    public void PopView()
    {
        ViewManager.instance.PopView();
    }

    public void HideUIRoot(Action onHotweenComplete = null)
    {
        // Deactivates at once with no tween, so the callback runs at once, still inside this call.
        gameObject.SetActive(false);
        Util.trigger(onHotweenComplete);
    }

    public void SetNewbie(int objIndex, GameObject obj)
    {
        // A bag prefab without a NewbieObject never takes part in the tutorial, and this call does
        // nothing.
        if (_newbieObject == null)
            return;
        _newbieObject.SetObj(objIndex, obj);
        // Deferred a frame, so the guide points at the row after the list has been laid out.
        App.runAtNextFrame(() => NewbieView.RunAndCheckNewbie(NewbieUIKind.BagCommonUI, _newbieObject));
    }

    /// <summary>
    /// The bag takes part in the tutorial in the two friendship-gift chapters.
    /// </summary>
    public bool CheckIsInNewbie()
    {
        return DataStore.player.newbie == (int)eNewbieChapter.NBS_CARD_GIVE_PRESENT
            || DataStore.player.newbie == (int)eNewbieChapter.NBS_OPEN_FRIENDSHIP_STAGE;
    }

    public void SetUIActive(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void SetTabLabl(bool ListActive, bool FragmentActive, bool SellActive)
    {
        bool[] active = { ListActive, FragmentActive, SellActive };
        // Bounded by both arrays, so a prefab with fewer than three tab marks still works; the
        // three roots, though, must all be set.
        for (int i = 0; i < TabSelectObj.Length && i < active.Length; i++)
        {
            TabSelectObj[i].SetActive(active[i]);
        }
        NormalRoot.SetActive(ListActive);
        FragmentRoot.SetActive(FragmentActive);
        SellRoot.SetActive(SellActive);
        // The sell footer (counts, price, sell, rank and sorting buttons) shows only with the sell
        // tab.
        SellSubRoot.SetActive(SellActive);
    }

    public GameObject GetCardCloneChildObj(BagTabKind kind)
    {
        switch (kind)
        {
            case BagTabKind.List: return CardListChildObj;
            case BagTabKind.Fragment: return CombineChildObj;
            case BagTabKind.Sell: return DisassembleChildObj;
        }
        // For None or any other kind this returns null, and passing null to a SetInit*Child call
        // clears that tab's rows without building new ones.
        return null;
    }

    public GameObject GetEquipCloneChildObj(BagTabKind kind)
    {
        // Equipment rows use the same three templates as card rows.
        return GetCardCloneChildObj(kind);
    }

    public GameObject GetPropsCloneChildObj(BagTabKind kind)
    {
        switch (kind)
        {
            case BagTabKind.List: return PropsChildObj;
            case BagTabKind.Fragment: return CombineChildObj;
            case BagTabKind.Sell: return PropDisassembleChildObj;
        }
        return null;
    }

    /// <summary>
    /// True when the wrap still reaches past the last of count items, e.g. minIndex -9 with 6.
    /// </summary>
    static bool NeedReset(UIWrapContent wrap, int count)
    {
        // Example: minIndex -9 with 10 items gives -9 < -9, false; with 6 items -9 < -5 is true.
        // With 0 items the bound is 1, so any minIndex of 0 or below counts as needing a reset.
        return wrap.minIndex < -(count - 1);
    }

    public bool CheckNormalPanelNeedReset(int count) { return NeedReset(NormalWrapContent, count); }
    public bool CheckFragmentPanelNeedReset(int count) { return NeedReset(FragmentWrapContent, count); }
    public bool CheckSellPanelNeedReset(int count) { return NeedReset(SellWrapContent, count); }

    static void SetWrapMinIndex(UIScrollView scroll, UIWrapContent wrap, int count)
    {
        // Example: 10 items give minIndex -9 and maxIndex 0, so realIndex runs 0 down to -9 and
        // InitWrap turns it into data index 0 to 9.
        wrap.minIndex = -(count - 1);
        wrap.maxIndex = 0;
        // 6 items (below MAX_CHILD_NUM 7) turn on disableDragIfFits, so a short list that fits
        // can't be dragged; 7 or more leave it off.
        scroll.disableDragIfFits = count < MAX_CHILD_NUM;
    }

    public void SetNormalWrapMinIndex(int count) { SetWrapMinIndex(NormalScrollView, NormalWrapContent, count); }
    public void SetFragmentWrapMinIndex(int count) { SetWrapMinIndex(FragmentScrollView, FragmentWrapContent, count); }
    public void SetSellWrapMinIndex(int count) { SetWrapMinIndex(SellScrollView, SellWrapContent, count); }

    /// <summary>
    /// Replaces the tab's rows by MAX_CHILD_NUM clones of template named "0".."6", so alphabetical
    /// order is creation order, and fills each with its data index.
    /// </summary>
    void InitChild(UIScrollView scroll, UIWrapContent wrap, BetterList<GameObject> rows, GameObject template, Action<GameObject, int> setChild)
    {
        for (int i = 0; i < rows.size; i++)
        {
            // Old rows are destroyed even when template is null, so a null template leaves the tab
            // empty.
            NGUITools.Destroy(rows[i]);
        }
        rows.Clear();
        if (template == null)
            return;

        // Reset before the clones are added and again after they are filled, so the new rows start
        // from the top of the list.
        scroll.ResetPosition();
        for (int i = 0; i < MAX_CHILD_NUM; i++)
        {
            GameObject obj = NGUITools.AddChild(wrap.gameObject, template);
            // Alphabetical order equals numeric order only while the names stay single digits,
            // that is while MAX_CHILD_NUM is at most 10; past that "10" would sort before "2".
            obj.name = i.ToString();
            obj.SetActive(true);
            rows.Add(obj);
        }
        wrap.SortAlphabetically();
        for (int i = 0; i < rows.size; i++)
        {
            if (setChild != null)
                setChild(rows[i], i);
        }
        scroll.ResetPosition();
    }

    public void SetInitNormalChild(GameObject obj) { InitChild(NormalScrollView, NormalWrapContent, mNormalChild, obj, mSetNormalChild); }
    public void SetInitFragmentChild(GameObject obj) { InitChild(FragmentScrollView, FragmentWrapContent, mFragmentChild, obj, mSetFragmentChild); }
    public void SetInitSellChild(GameObject obj) { InitChild(SellScrollView, SellWrapContent, mSellChild, obj, mSetSellChild); }

    /// <summary>
    /// Refills every row from its data index; isReset moves the list back to its top when it has
    /// shrunk below the rows it showed.
    /// </summary>
    void RenewChild(UIScrollView scroll, UIWrapContent wrap, BetterList<GameObject> rows, Func<GameObject, bool> renew, bool isReset)
    {
        // Each row is refreshed in place; the handler gets the row alone and finds its data index
        // itself.
        for (int i = 0; i < rows.size; i++)
        {
            if (renew != null)
                renew(rows[i]);
        }
        if (isReset)
        {
            // Moves the list back to its top and lays the pooled rows out again, so they don't sit
            // past the new last item.
            scroll.ResetPosition();
            wrap.WrapContent();
        }
    }

    public void RenewNormalListChild(bool isReset) { RenewChild(NormalScrollView, NormalWrapContent, mNormalChild, OnRenewNormalChild, isReset); }
    public void RenewFragmentListChild(bool isReset) { RenewChild(FragmentScrollView, FragmentWrapContent, mFragmentChild, OnRenewFragmentChild, isReset); }
    public void RenewSellListChild(bool isReset) { RenewChild(SellScrollView, SellWrapContent, mSellChild, OnRenewSellChild, isReset); }

    public void SetSelectNumInfo(string amount, string price = "")
    {
        // The price defaults to an empty string, so a call that passes only an amount clears the
        // price label.
        SelectNumLbl.text = amount;
        SelectPriceLbl.text = price;
    }

    /// <summary>
    /// Adds the amount dialog the props sell page asks for, hidden until an item is picked.
    /// </summary>
    public void CreateAmountUI()
    {
        // Created at most once per screen; later calls keep the existing box.
        if (mAmountBox != null)
            return;
        GameObject prefab = Resources.Load("UI/Bag/SelectAmountBox") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load SelectAmountBox prefab");
            return;
        }
        mAmountBox = NGUITools.AddChild(gameObject, prefab).GetComponent<SelectAmountBox>();
        mAmountBox.gameObject.SetActive(false);
    }

    public void SetAmountInfo(string title, int maxNum, int curNum, Action<int> amountOkAct, Action cancelAct)
    {
        // Does nothing until CreateAmountUI has made the box; the box's OK and cancel buttons go
        // to the two actions given here.
        if (mAmountBox != null)
            mAmountBox.SetData(title, maxNum, curNum, amountOkAct, cancelAct);
    }

    public void SetSelectNumSubUIActive(bool isActive)
    {
        // Also does nothing before CreateAmountUI.
        if (mAmountBox != null)
            mAmountBox.gameObject.SetActive(isActive);
    }

    public void SetSellSelectRankBtn(bool isActive)
    {
        SellRankBtnObj.SetActive(isActive);
    }

    public void SetSortingBtn(bool isActive)
    {
        SortingBtnObj.SetActive(isActive);
    }

    public void SetFilterText(string str)
    {
        FilterLbl.text = str;
    }

    public void SetTabRemind(bool RemindTab1Show, bool RemindTab2Show)
    {
        // Only the first two tabs have reminder marks, so TabRemindObj needs at least two entries.
        NGUITools.SetActive(TabRemindObj[0], RemindTab1Show);
        NGUITools.SetActive(TabRemindObj[1], RemindTab2Show);
    }

    public void SetPageNumInfo(string str)
    {
        PageNumLbl.text = str;
    }
}
