/*
 * Create builds the one StoreView under UI Root, wraps it in a StorePresenter and subscribes the
 * presenter's handlers to the view's events. A View then takes the object, runs Init (the
 * presenter's preload) and reports shows and back presses. Player clicks become events for the
 * presenter, and the presenter calls back through the IStoreView methods to switch pages, fill
 * grids and set labels. Instance holds the open store until OnDestroy, so Create returns at once
 * while one exists. A tab asked for during loading is kept in startTab, applied by Init, or in
 * isGoToCharge, exposed through IsGoToCharge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store screen: the gacha page, the item shop and the charge page with the VIP list. It makes
/// its StorePresenter, hands the player's clicks to it as events and shows what it is given.
/// </summary>
public class StoreView : MonoBehaviour, IStoreView
{
    // tabs
    public GameObject GachaTabBtn;
    public GameObject StoreTabBtn;
    public GameObject ChargeTabBtn;
    public GameObject GachaNumIconObj;
    public UILabel GachaNumLbl;
    public GameObject FirstSaveTabObj;
    public GameObject CloseBtnObj;
    public UITexture BgTexture;

    // gacha page
    public GameObject EggPageObj;
    public GameObject EggSelect1Btn;
    public GameObject EggSelect2Btn;
    public UILabel EggSelectCost1Lbl;
    public UILabel EggSelectCost2Lbl;
    public UILabel EggInfo1Lbl;
    public UILabel EggInfo2Lbl;
    public UILabel OwnNumLbl;
    public GameObject FirstGachaObj;
    public GachaBanner Banner;

    // shop page
    public GameObject ShopPageObj;
    public UIGrid ShopGridComp;
    public UIScrollView ShopScrollViewComp;
    public GameObject StoreSubChildObj;

    // charge page
    public GameObject SavePointPageObj;
    public UIGrid SavePointGridComp;
    public GameObject SavePointChildObj;
    public GameObject FirstChargeObj;
    public UITexture[] FirstChargeGiftIcons;
    public GameObject VIPObj;
    public UILabel VIPLvLbl;
    public UILabel VIPNextLbl;
    public GameObject VIPInfoBtn;
    public GameObject VIPListObj;
    public UIGrid VIPGridComp;
    public GameObject VIPSubChildObj;

    public event Action OnShow;
    public event Action OnEggSubUIActiveAct;
    public event Action<StoreTabKind> OnChangeTab;
    public event Action<ShopInfoData> OnPurchase;
    public event Action<ShopInfoData> OnPurchaseHint;
    public event Action<PurchaseProductInfo> OnCharge;
    public event Action<int> OnEggGacha;
    /// <summary>
    /// Raised when the player leaves the store, before it closes.
    /// </summary>
    public event Action OnClose;

    /// <summary>
    /// Set only in Create and cleared in OnDestroy, and only by the object it points to.
    /// </summary>
    public static StoreView Instance { get; private set; }

    private IView view;
    private StorePresenter presenter;
    /// <summary>
    /// Set by Create for onlyCharge or by DoChargeTab while loading; read back through
    /// IsGoToCharge.
    /// </summary>
    private bool isGoToCharge;
    /// <summary>
    /// False until the first OnViewShow, which separates the first show from returns from a screen
    /// above.
    /// </summary>
    private bool isShown;
    /// <summary>
    /// Nullable so that no request differs from any tab; only DoStoreTab sets it.
    /// </summary>
    private StoreTabKind? startTab;
    /// <summary>
    /// Shop rows are kept so ResetStoreSubChildSub and RenewStoreChild can refresh them in place.
    /// </summary>
    private List<StoreSubChild> storeChildren = new List<StoreSubChild>();
    /// <summary>
    /// Emptied and refilled on each CreateSavePointChild call.
    /// </summary>
    private List<SavePointChild> savePointChildren = new List<SavePointChild>();

    /// <summary>
    /// Builds the store under "UI Root" unless one is open. onlyCharge hides the gacha and shop
    /// tabs.
    /// </summary>
    public static void Create(bool onlyCharge)
    {
        // A second call while a store is open changes nothing, and its onlyCharge is ignored.
        if (Instance != null)
        {
            return;
        }
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            Util.LogError("UI Root not found.");
            return;
        }
        GameObject prefab = Resources.Load("UI/Store/StoreView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load StoreView prefab");
            return;
        }
        GameObject go = NGUITools.AddChild(uiRoot, prefab);
        Instance = go.GetComponent<StoreView>();
        Instance.GachaTabBtn.SetActive(!onlyCharge);
        Instance.StoreTabBtn.SetActive(!onlyCharge);
        // The handlers are attached before the View is made, since Init's body triggers
        // OnChangeTab once the View runs it.
        Instance.presenter = new StorePresenter(Instance);
        Instance.OnEggSubUIActiveAct += Instance.presenter.DoEggSubUIActiveAct;
        Instance.OnChangeTab += Instance.presenter.ChangeTab;
        Instance.OnPurchase += Instance.presenter.DoPurchase;
        Instance.OnPurchaseHint += Instance.presenter.DoPurchaseHint;
        Instance.OnCharge += Instance.presenter.DoCharge;
        Instance.OnEggGacha += Instance.presenter.DoEggGacha;
        // OnShow reaches SetData only on shows after the first (see OnViewShow).
        Instance.OnShow += Instance.presenter.SetData;
        if (onlyCharge)
        {
            Instance.isGoToCharge = true;
        }
        // Init() only creates the iterator here; its body runs when the View iterates it, and by
        // then presenter is set.
        Instance.view = new View(go, string.Empty, null, Instance.Init());
        Instance.view.OnShow += Instance.OnViewShow;
        // A back press goes through Close, just as the store's own close button does, so both play
        // the sound and raise OnClose.
        Instance.view.OnBack += Instance.Close;
    }

    public static void CreateChargePage()
    {
        // Defaults: no own close button, and the move may go through Main's page change.
        CreateChargePage(false, false, false);
    }

    public static void CreateChargePage(bool onlyCharge)
    {
        CreateChargePage(onlyCharge, false, false);
    }

    /// <summary>
    /// Opens the charge page. withCloseBtn shows the store's own close button, for screens with no
    /// back button of Main; overCurrent opens it above the current screen, else Main's page
    /// changes to the store. A store already open turns to its charge tab.
    /// </summary>
    public static void CreateChargePage(bool onlyCharge, bool withCloseBtn, bool overCurrent)
    {
        // Main's page change is used only when no store is open, the caller allows it and MainUI
        // exists. For example, (false, false, false) from the main screen changes Main's page,
        // while with a store already open Create returns and the open store turns to its charge
        // tab.
        if (Instance == null && !overCurrent && MainUI.instance != null)
        {
            MainUI.ChangePage(MainFuncKind.Store, true);
            return;
        }
        Create(onlyCharge);
        Instance.CloseBtnObj.SetActive(withCloseBtn);
        Instance.DoChargeTab();
    }

    void Awake()
    {
        // Tab clicks go through ChangeTab, which plays the button sound before raising
        // OnChangeTab.
        UIEventListener.Get(GachaTabBtn).onClick = go => ChangeTab(StoreTabKind.Gacha);
        UIEventListener.Get(StoreTabBtn).onClick = go => ChangeTab(StoreTabKind.Store);
        UIEventListener.Get(ChargeTabBtn).onClick = go => ChangeTab(StoreTabKind.Charge);
        UIEventListener.Get(EggSelect1Btn).onClick = go => OnEggGacha.trigger(1);
        UIEventListener.Get(EggSelect2Btn).onClick = go => OnEggGacha.trigger(10);
        // The VIP info button shows and hides the VIP list in turn.
        UIEventListener.Get(VIPInfoBtn).onClick = go => VIPListObj.SetActive(!VIPListObj.activeSelf);
        UIEventListener.Get(CloseBtnObj).onClick = go => Close();
        // The row templates are hidden so that only their copies show; the close button stays
        // hidden unless CreateChargePage asks for it.
        CloseBtnObj.SetActive(false);
        VIPListObj.SetActive(false);
        StoreSubChildObj.SetActive(false);
        SavePointChildObj.SetActive(false);
        VIPSubChildObj.SetActive(false);
    }

    void OnDestroy()
    {
        // Only the live store clears Instance, so destroying any other StoreView leaves it set.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The presenter's preload, then the tab a caller asked for before it finished.
    /// </summary>
    private IEnumerator Init()
    {
        // The stored tab is applied only after the presenter's Init has been yielded, so a
        // DoStoreTab made during loading takes effect here.
        yield return presenter.Init();
        if (startTab.HasValue)
        {
            // This tab change raises OnChangeTab directly, without the button sound.
            OnChangeTab.trigger(startTab.Value);
        }
    }

    /// <summary>
    /// The first show follows the preload, which filled the page; later ones (back from a screen
    /// above) refresh it.
    /// </summary>
    private void OnViewShow()
    {
        // The first show runs the newbie guide check instead of a refresh.
        if (isShown)
        {
            OnShow.trigger();
        }
        else
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.StoreView, GetComponent<NewbieObject>());
        }
        isShown = true;
    }

    private void Close()
    {
        // OnClose is raised before view.Close, so its listeners still see the store open.
        App.playSound(AudioBox.instance.Close01Sound);
        OnClose.trigger();
        view.Close();
    }

    private void ChangeTab(StoreTabKind tab)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        OnChangeTab.trigger(tab);
    }

    /// <summary>
    /// Before the store has loaded, the tab is kept and shown when it has.
    /// </summary>
    public void DoChargeTab()
    {
        // While loading, a charge request sets isGoToCharge instead of startTab, so Init does not
        // apply it.
        if (view.IsLoading)
        {
            SetGoToCharge(true);
        }
        else
        {
            OnChangeTab.trigger(StoreTabKind.Charge);
        }
    }

    public void DoStoreTab()
    {
        if (view.IsLoading)
        {
            startTab = StoreTabKind.Store;
        }
        else
        {
            OnChangeTab.trigger(StoreTabKind.Store);
        }
    }

    #region IStoreView

    public void SetUIActive(bool isActive)
    {
        // Deactivating the object also stops coroutines started on it, such as the banner load.
        gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Closes the screen shown above the store (the gacha result), which brings the store back.
    /// </summary>
    public void CloseUI()
    {
        ViewManager.instance.PopView();
    }

    public void ChangeBackground(string filename)
    {
        // With MainUI present, Main's shared background is changed instead of the store's own. The
        // target is captured, and Unity's null check drops a texture that arrives after the target
        // is destroyed.
        UITexture target = MainUI.instance != null ? MainUI.instance.Background.GetComponent<UITexture>() : BgTexture;
        AssetLoader.loadUiBackground(filename, texture =>
        {
            if (target)
            {
                target.mainTexture = texture;
            }
        });
    }

    public void SetGachaNumIcon(int num)
    {
        // A count of zero or below hides the icon, but the label is still set.
        GachaNumIconObj.SetActive(num > 0);
        GachaNumLbl.text = num.ToString();
    }

    public void ShowPageEgg()
    {
        ShowPage(EggPageObj);
        // Raised on every switch to the gacha page.
        OnEggSubUIActiveAct.trigger();
    }

    public void ShowPageShop()
    {
        ShowPage(ShopPageObj);
    }

    public void ShowPageSavePoint()
    {
        ShowPage(SavePointPageObj);
    }

    private void ShowPage(GameObject page)
    {
        // Exactly one of the three pages stays active; any other object hides all three.
        EggPageObj.SetActive(page == EggPageObj);
        ShopPageObj.SetActive(page == ShopPageObj);
        SavePointPageObj.SetActive(page == SavePointPageObj);
    }

    public void SetStorePageInfo(List<ShopInfoData> shopDataList)
    {
        foreach (ShopInfoData data in shopDataList)
        {
            // Rows are added to those already in the grid and tracked in storeChildren; no row is
            // removed here.
            GameObject go = NGUITools.AddChild(ShopGridComp.gameObject, StoreSubChildObj);
            go.name = data.Idx.ToString();
            go.SetActive(true);
            StoreSubChild child = go.GetComponent<StoreSubChild>();
            child.mShopInfoData = data;
            child.mBtnAct = d => OnPurchase.trigger(d);
            child.mHintAct = d => OnPurchaseHint.trigger(d);
            // The button's onClick runs the row's DoBtn, which reaches mBtnAct and from there
            // OnPurchase.
            EventDelegate.Add(child.BtnComp.onClick, child.DoBtn);
            SetStoreChild(child);
            storeChildren.Add(child);
        }
        ShopGridComp.Reposition();
        ShopScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// A discount shows the old price beside the new; a limited item shows how many are left; an
    /// item above the player's VIP level says which level it needs.
    /// </summary>
    private void SetStoreChild(StoreSubChild child)
    {
        ShopInfoData data = child.mShopInfoData;
        ItemData item = DataStore.GetItemData(data.ItemIdx);
        CardDataController.SetItemTextureWithFrame(item, child.IconSp, null, child.NameLbl);
        child.IntroLbl.text = item.Explain;
        // With Price 100 and DiscountPrice 80, the price shows 80, and CountObj shows 100 with the
        // same coin sprite.
        child.PriceLbl.text = (data.DiscountPrice > 0 ? data.DiscountPrice : data.Price).ToString();
        child.PriceSp.spriteName = GetMoneySpriteName(data.MoneyKind);
        child.CountObj.SetActive(data.DiscountPrice > 0);
        child.CountLbl.text = data.Price.ToString();
        child.CountSp.spriteName = child.PriceSp.spriteName;
        // The VIP limit takes precedence over the count. With PurchaseAmount 5, 2 bought shows 3
        // and 7 bought shows 0, because of Math.Max.
        if (data.VIPLevel > DataStore.player.VIPLv)
        {
            child.CanBuyNumLbl.text = string.Format(GlobalString.Text_VIPLimit, data.VIPLevel);
        }
        else if (data.PurchaseAmount > 0)
        {
            child.CanBuyNumLbl.text = GlobalString.Text_Store_CanBuyNum + Math.Max(0, data.PurchaseAmount - DataStore.player.GetPuchaseProductNum(data.Idx));
        }
        else
        {
            child.CanBuyNumLbl.text = string.Empty;
        }
    }

    /// <summary>
    /// Any other money kind falls back to the market coin sprite.
    /// </summary>
    private static string GetMoneySpriteName(int moneyKind)
    {
        switch (moneyKind)
        {
            case (int)MoneyKind.GameCoin: return "T_COIN";
            case (int)MoneyKind.PirateCoin: return "PIRATE_COIN";
            default: return "market_coin";
        }
    }

    public void SetFirstSaveTabObj(bool isActive)
    {
        FirstSaveTabObj.SetActive(isActive);
    }

    /// <summary>
    /// The VIP block shows the player's level and what the next level costs.
    /// </summary>
    public void SetSavePointPageInfo(bool firstchargeAcive, bool isVipOpen)
    {
        FirstChargeObj.SetActive(firstchargeAcive);
        VIPObj.SetActive(isVipOpen);
        int lv = DataStore.player.VIPLv;
        VIPLvLbl.text = string.Format("VIP{0}", lv);
        // With no data for the next level, the line stays empty. With a cost of 500 and a total
        // charge of 320, the line is given 180 and the next level.
        VIPTabData next = DataStore.GetVIPTabData(lv + 1);
        VIPNextLbl.text = next == null ? string.Empty : string.Format(GlobalString.Text_VIPcost, next.Cost - DataStore.player.TotalCharge, next.Level);
    }

    public void CreateSavePointChild(List<PurchaseProductInfo> chargeTabData)
    {
        // The old rows are destroyed first, so a repeated call replaces the packs instead of
        // adding to them.
        foreach (SavePointChild old in savePointChildren)
        {
            NGUITools.Destroy(old.gameObject);
        }
        savePointChildren.Clear();
        foreach (PurchaseProductInfo data in chargeTabData)
        {
            GameObject go = NGUITools.AddChild(SavePointGridComp.gameObject, SavePointChildObj);
            go.name = data.productId;
            go.SetActive(true);
            SavePointChild child = go.GetComponent<SavePointChild>();
            child.mChargeTabData = data;
            child.mBtnAct = d => OnCharge.trigger(d);
            savePointChildren.Add(child);
        }
        // The texts are filled before the grid lays the rows out.
        RenewSavePointChild();
        SavePointGridComp.Reposition();
    }

    public void CreateVIPChild(List<VIPTabData> vipTabData)
    {
        foreach (VIPTabData data in vipTabData)
        {
            GameObject go = NGUITools.AddChild(VIPGridComp.gameObject, VIPSubChildObj);
            go.name = data.Level.ToString();
            go.SetActive(true);
            go.GetComponent<VIPSubChild>().SetData(data);
        }
        VIPGridComp.Reposition();
    }

    /// <summary>
    /// Coins bought, the free bonus coins and the money price; before the first charge each pack
    /// tells of the first-charge bonus.
    /// </summary>
    public void RenewSavePointChild()
    {
        // HadFirstCharge is read on each call, so calling this again updates the first-charge line
        // without rebuilding the rows.
        foreach (SavePointChild child in savePointChildren)
        {
            PurchaseProductInfo data = child.mChargeTabData;
            child.PriceLbl.text = data.NTCoin.ToString();
            child.BonusSp.gameObject.SetActive(data.FreeNTCoin > 0);
            // FreeNTCoin 50 shows the bonus sprite and "+50", while 0 hides the sprite and clears
            // the label.
            child.BonusLbl.text = data.FreeNTCoin > 0 ? "+" + data.FreeNTCoin : string.Empty;
            child.CostLbl.text = string.Format(GlobalString.Text_PurchasePrice, data.Price);
            child.InfoLbl.text = DataStore.player.HadFirstCharge ? string.Empty : GlobalString.Text_FirstSaveBonus;
        }
    }

    public void ResetStoreSubChildSub(int idx)
    {
        // Only the first row with a matching Idx is refreshed; an unknown idx does nothing.
        StoreSubChild child = storeChildren.Find(c => c.mShopInfoData.Idx == idx);
        if (child != null)
        {
            SetStoreChild(child);
        }
    }

    public void RenewStoreChild()
    {
        // Every row's price, remaining count and VIP text are recomputed from the current player
        // data.
        storeChildren.ForEach(SetStoreChild);
    }

    /// <summary>
    /// The first-charge gift is the items named by constants 4 to 6 (0 names none).
    /// </summary>
    public void SetFirstChargeGift()
    {
        // Icon i reads constant i + 4, so with three icons they read 4, 5 and 6.
        for (int i = 0; i < FirstChargeGiftIcons.Length; i++)
        {
            int itemID = DataStore.GetConstantTabData(i + 4);
            FirstChargeGiftIcons[i].gameObject.SetActive(itemID != 0);
            if (itemID != 0)
            {
                CardDataController.SetItemTextureWithFrame(itemID, FirstChargeGiftIcons[i], null);
            }
        }
    }

    public void SetEggSelectCost1Lbl(string str)
    {
        EggSelectCost1Lbl.text = str;
    }

    public void SetEggSelectCost2Lbl(string str)
    {
        EggSelectCost2Lbl.text = str;
    }

    public void SetEggInfo1Lbl(string str)
    {
        EggInfo1Lbl.text = str;
    }

    public void SetEggInfo2Lbl(string str)
    {
        EggInfo2Lbl.text = str;
    }

    public void SetOwnNumLbl(string str)
    {
        OwnNumLbl.text = str;
    }

    public void SetFirstGachaLbl(bool isActive)
    {
        FirstGachaObj.SetActive(isActive);
    }

    public void SetGachaBanner()
    {
        // The coroutine runs on this view, so it stops if the store is destroyed or deactivated.
        StartCoroutine(Banner.InitTexture());
    }

    public void SetGoToCharge(bool goToCharge)
    {
        // Create also sets this for onlyCharge.
        isGoToCharge = goToCharge;
    }

    public bool IsGoToCharge()
    {
        return isGoToCharge;
    }

    #endregion
}
