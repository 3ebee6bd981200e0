/*
 * Drives the three-tab item bag screen: it loads props, materials and sellable items from an
 * IPropsRepository into one list per tab, and the view's wrap lists call back into OnSet*Child and
 * OnRenew*Child to fill recycled row objects by data index. Row buttons lead to the use, combine,
 * hint and sell-selection handlers; these call ServerProxy and, on success, notify the player data
 * and reload the current tab. Sell selections build up in a group with a running count and price
 * until DoSellAct sends them. Init sets up the view and then schedules FirstShow, and mCurTabKind,
 * set by ChangeTab, decides which list each refresh rebuilds.
 */
#define ENABLE_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BagViewPropsPresenter
{
    private IPropsRepository repository;
    private IBagView view;
    /// <summary>
    /// Per-tab caches that the view's row indices point into; each refresh replaces the whole list
    /// with a new one from the repository.
    /// </summary>
    private List<ItemInfo> mNormalList = new List<ItemInfo>();
    private List<ItemInfo> mFragmentList = new List<ItemInfo>();
    private List<ItemInfo> mSellList = new List<ItemInfo>();
    /// <summary>
    /// Running totals of the selected sell count and sell price, changed only through
    /// SetTotalPriceAmount and zeroed by ClearSellList.
    /// </summary>
    private int mTotalAmount;
    private int mTotalSellPrice;
    /// <summary>
    /// Pending sell selections; AddSellList updates an existing entry in place, so each serial
    /// appears at most once.
    /// </summary>
    private List<SellData> mDisassemGroup = new List<SellData>();
    /// <summary>
    /// Position in mDisassemGroup of the item open in the amount dialog, or -1 when it had no entry
    /// when the dialog opened.
    /// </summary>
    private int mCurIdx = -1;
    private ItemInfo mCurItemInfo = new ItemInfo();
    /// <summary>
    /// Stage tag ID from the last successful stage combine, read later by DoGoToStageAct when the
    /// player chooses to go there.
    /// </summary>
    private int mCombineStageID;
    private BagTabKind mCurTabKind;
    /// <summary>
    /// Sell row whose checkbox shows the amount confirmed in the dialog.
    /// </summary>
    private PropDisassembleObj target;

    /// <summary>
    /// Pairs a sellable item with its chosen count; Num can change so that reselecting an item
    /// updates its entry.
    /// </summary>
    private class SellData
    {
        public ItemInfo Info;
        public int Num;

        public SellData(ItemInfo info, int num)
        {
            Info = info;
            Num = num;
        }
    }

    /// <summary>
    /// Uses a default PropsRepository; the second constructor takes any other repository.
    /// </summary>
    public BagViewPropsPresenter(IBagView view)
        : this(view, new PropsRepository())
    {
    }

    public BagViewPropsPresenter(IBagView view, IPropsRepository repository)
    {
        this.view = view;
        this.repository = repository;
    }

    /// <summary>
    /// Coroutine: it yields one frame at a time until the background loader's callback sets the
    /// flag, so the view is set up only after the texture has arrived.
    /// </summary>
    public IEnumerator Init()
    {
        // Load background.
        bool backgrooundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", delegate(Texture2D texture) {
            backgrooundLoaded = true;
        });

        while (!backgrooundLoaded)
        {
            yield return null;
        }

        yield return null;

        view.SetTitle(GlobalString.Button_ItemBackpack);
        view.SetTabLbl(GlobalString.Props, GlobalString.Material, GlobalString.Sell);
        view.ChangeBackground("UI_bg_items");

        view.CreateAmountUI();

        // The sell-rank and sorting buttons are hidden on this screen.
        view.SetSellSelectRankBtn(false);
        view.SetSortingBtn(false);

        // The first page is built on the next frame, after the view setup above has run.
        App.runAtNextFrame(FirstShow);
    }

    /// <summary>
    /// Builds the current tab from scratch with ShowCurTabPage, while OnShow reloads the data and
    /// renews the rows that already exist.
    /// </summary>
    public void FirstShow()
    {
        view.SetPageNumInfo(string.Format(GlobalString.TotalSelect, 0));
        OnNumInfoChange();

        ShowCurTabPage();

        // The tab remind flag comes from RemindManager's check over all props and materials.
        view.SetTabRemind(false, RemindManager.instance.CheckAllPropsMaterialRemind());
    }

    public void OnShow()
    {
        view.SetPageNumInfo(string.Format(GlobalString.TotalSelect, 0));
        OnNumInfoChange();
        RenewCurTabPage();

        view.SetTabRemind(false, RemindManager.instance.CheckAllPropsMaterialRemind());
    }

    /// <summary>
    /// The int is turned into its decimal string and parsed as an enum, so 2 becomes the member
    /// with value 2; a number with no named member still parses, and ShowCurTabPage then matches no
    /// case and does nothing.
    /// </summary>
    public void ChangeTab(int tabkind)
    {
        mCurTabKind = (BagTabKind)Enum.Parse(typeof(BagTabKind), tabkind.ToString());
        ShowCurTabPage();
    }

    /// <summary>
    /// Drops every sell selection, zeroes both totals and shows zero for the count and the price.
    /// </summary>
    private void ClearSellList()
    {
        this.mDisassemGroup.Clear();
        this.mTotalAmount = 0;
        this.mTotalSellPrice = 0;
        this.view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Format(GlobalString.Total_Sell, 0));
    }

    /// <summary>
    /// For the selected tab it marks that tab's label, reloads the list, gives the view the item
    /// count and hands it a template row to build from.
    /// </summary>
    public void ShowCurTabPage()
    {
        switch (mCurTabKind)
        {
            case BagTabKind.List:
                {
                    view.SetTabLabl(true, false, false);

                    mNormalList = repository.GetPropDataList();
                    view.SetNormalWrapMinIndex(mNormalList.Count);

                    view.SetInitNormalChild(view.GetPropsCloneChildObj(mCurTabKind));
                }
                break;
            case BagTabKind.Fragment:
                {
                    view.SetTabLabl(false, true, false);

                    mFragmentList = repository.GetMaterialDataList();
                    view.SetFragmentWrapMinIndex(mFragmentList.Count);

                    view.SetInitFragmentChild(view.GetPropsCloneChildObj(mCurTabKind));
                }
                break;
            case BagTabKind.Sell:
                {
                    // The sell tab clears any earlier selection first, so the totals start at zero
                    // for the reloaded list.
                    ClearSellList();
                    view.SetTabLabl(false, false, true);

                    mSellList = repository.GetSellDataList();
                    view.SetSellWrapMinIndex(mSellList.Count);

                    view.SetInitSellChild(view.GetPropsCloneChildObj(mCurTabKind));
                    // The price text is set empty here, replacing the zero price that
                    // ClearSellList wrote.
                    view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                }
                break;
        }
    }

    /// <summary>
    /// Reloads the current tab without rebuilding it: it asks the view whether the new count needs
    /// a panel reset before it sends that count, then renews the rows and passes the flag along.
    /// </summary>
    public void RenewCurTabPage()
    {
        switch (mCurTabKind)
        {
            case BagTabKind.List:
                {
                    mNormalList = repository.GetPropDataList();
                    bool check = view.CheckNormalPanelNeedReset(mNormalList.Count);
                    view.SetNormalWrapMinIndex(mNormalList.Count);

                    view.RenewNormalListChild(check);
                }
                break;
            case BagTabKind.Fragment:
                {
                    mFragmentList = repository.GetMaterialDataList();
                    bool check = view.CheckFragmentPanelNeedReset(mFragmentList.Count);
                    view.SetFragmentWrapMinIndex(mFragmentList.Count);

                    view.RenewFragmentListChild(check);
                }
                break;
            case BagTabKind.Sell:
                {
                    ClearSellList();
                    mSellList = repository.GetSellDataList();
                    bool check = view.CheckSellPanelNeedReset(mSellList.Count);
                    view.SetSellWrapMinIndex(mSellList.Count);

                    view.RenewSellListChild(check);
                    view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                }
                break;
        }
    }

    /// <summary>
    /// Called by the view for each recycled row. The index is stored on the row so
    /// OnRenewNormalChild can refill it later; a negative index or one past the end (index 10 of a
    /// 10-item list) hides the row.
    /// </summary>
    public void OnSetNormalChild(GameObject obj, int realIndex)
    {
        PropsChildObj listchild = obj.GetComponent<PropsChildObj>();

        listchild.DataIndex = realIndex;
        if (realIndex < 0 || realIndex >= mNormalList.Count)
        {
            listchild.SetChildActive(false);
            return;
        }

        listchild.SetChildActive(true);
        SetNormalData(listchild, realIndex);
    }

    /// <summary>
    /// Fills one use-tab row. An entry without item data is logged and the row is left unfilled.
    /// </summary>
    private void SetNormalData(PropsChildObj listchild, int realIndex)
    {
        ItemInfo data = mNormalList[realIndex];

        if (data.itemData == null)
        {
            Util.Log("ItemInfo id = {0} is null", data.ID);
            return;
        }

        listchild.BtnLbl.text = GlobalString.Text_PropsUse;
        // The row's ID holds the serial, which the use button passes back to DoUsePropsAct.
        listchild.ID = data.Serial;
        listchild.NumLbl.text = data.Num.ToString();
        // The use button is shown only when CheckCanUse allows it for this item.
        listchild.BtnObj.SetActive(CheckCanUse(data));
        listchild.NameLbl.text = data.itemData.Name;
        listchild.CategoryLbl.text = CardDataController.GetPropsCategoryStr(data.itemData.Category);
        listchild.InfoLbl.text = data.itemData.Explain;

        CardDataController.SetItemTextureWithFrame(data.itemData, listchild.IconSp,  listchild.FrameSp, listchild.NameLbl);

        listchild.BtnAct = DoUsePropsAct;
        listchild.HintAct = DoHintAct;
    }

    public void OnSetFragmentChild(GameObject obj, int realIndex)
    {
        CombineObj listchild = obj.GetComponent<CombineObj>();

        listchild.DataIndex = realIndex;
        if (realIndex < 0 || realIndex >= mFragmentList.Count)
        {
            listchild.SetChildActive(false);
            return;
        }

        listchild.SetChildActive(true);
        SetFragmentData(listchild, realIndex);
    }

    /// <summary>
    /// Fills one material row with the fragment's item ID, icon and combine status. It returns
    /// early on a null entry or on missing fragment data, and in that case sets neither the count
    /// text nor the button handlers.
    /// </summary>
    private void SetFragmentData(CombineObj listchild, int realIndex)
    {
        ItemInfo mStuff = mFragmentList[realIndex];
        if (mStuff == null)
        {
            return;
        }

        listchild.mID = mStuff.ID;
        listchild.BtnLb1.text = GlobalString.Text_EquipmentConbine;
        listchild.IconLv.text = string.Empty;
        CardDataController.SetItemTextureWithFrame(mStuff.clone().itemData, listchild.Icon, listchild.FrameSp, listchild.Name);
        listchild.mFragmentdata = DataStore.GetFragmentData(mStuff.ID);
        if (listchild.mFragmentdata == null)
        {
            return;
        }

        // The test reads the player's count from DataStore, while the label shows the count in the
        // list entry. Owning 3 against a CombinationNum of 5 shows "3/5" in red with the button
        // disabled; 5 or more shows green with the button enabled.
        if (DataStore.player.GetItemNum(mStuff.ID) >= listchild.mFragmentdata.CombinationNum)
        {
            Util.enableButton(listchild.BtnObj, true);
            listchild.Num.text = "[00ff00]" + mStuff.Num + "/" + listchild.mFragmentdata.CombinationNum + "[-]";
        }
        else
        {
            Util.enableButton(listchild.BtnObj, false);
            listchild.Num.text = "[ff0000]" + mStuff.Num + "/" + listchild.mFragmentdata.CombinationNum + "[-]";
        }

        listchild.mBtnAct = DoCombineAct;
        listchild.mHintAct = DoFragmentHintAct;
    }

    public void OnSetSellChild(GameObject obj, int realIndex)
    {
        PropDisassembleObj listchild = obj.GetComponent<PropDisassembleObj>();

        listchild.DataIndex = realIndex;
        if (realIndex < 0 || realIndex >= mSellList.Count)
        {
            listchild.SetChildActive(false);
            return;
        }

        listchild.SetChildActive(true);
        SetSellData(listchild, realIndex);
    }

    /// <summary>
    /// Fills one sell row and points its select and hint actions at this presenter.
    /// </summary>
    public void SetSellData(PropDisassembleObj listchild, int realIndex)
    {
        ItemInfo data = mSellList[realIndex];

        listchild.Info = data;
        listchild.Intro.text = data.itemData.Explain;
        listchild.Category.text = CardDataController.GetPropsCategoryStr(data.itemData.Category);
        listchild.StackNum.text = data.Num.ToString();

        CardDataController.SetItemTextureWithFrame(data.itemData, listchild.Icon, listchild.FrameSp, listchild.Name);
        // The checkbox shows the amount already selected for this serial, so a recycled row
        // scrolled back into view keeps its selection.
        listchild.SetState(OnSetSellSelectNum(data.Serial));
        listchild.SelectAct = SelectAct;
        listchild.HintAct = DoHintAct;
    }

    /// <summary>
    /// Refills a row from the DataIndex stored when it was set. It returns false and hides the row
    /// when the index no longer fits the reloaded list, for example after the list has shrunk.
    /// </summary>
    public bool OnRenewNormalChild(GameObject obj)
    {
        PropsChildObj listchild = obj.GetComponent<PropsChildObj>();
        int realIndex = listchild.DataIndex;
        if (realIndex < 0 || realIndex >= mNormalList.Count)
        {
            listchild.SetChildActive(false);
            return false;
        }

        listchild.SetChildActive(true);
        SetNormalData(listchild, realIndex);
        return true;
    }

    public bool OnRenewFragmentChild(GameObject obj)
    { 
        CombineObj listchild = obj.GetComponent<CombineObj>();

        int realIndex = listchild.DataIndex;
        if (realIndex < 0 || realIndex >= mFragmentList.Count)
        {
            listchild.SetChildActive(false);
            return false;
        }

        listchild.SetChildActive(true);
        SetFragmentData(listchild, realIndex);
        return true;
    }

    public bool OnRenewSellChild(GameObject obj)
    {
        PropDisassembleObj listchild = obj.GetComponent<PropDisassembleObj>();

        int realIndex = listchild.DataIndex;
        if (realIndex < 0 || realIndex >= mSellList.Count)
        {
            listchild.SetChildActive(false);
            return false;
        }

        listchild.SetChildActive(true);
        SetSellData(listchild, realIndex);
        return true;
    }

    public void DoHintAct(ItemInfo info)
    {
        ItemHintView.CreateShowData(info.Serial);
    }

    public void DoHintAct(int serial)
    {
        ItemHintView.CreateShowData(serial);
    }

    /// <summary>
    /// Stage fragments show the hint for their own ID; every other kind shows the item they combine
    /// into.
    /// </summary>
    public void DoFragmentHintAct(FragmentData data)
    {
        if (data.FragmentKind == (int)FragmentType.Stage)
        {
            ItemHintView.CreateShowDataByID(data.ID);
        }
        else
        {
            ItemHintView.CreateShowDataByID(data.CombinationID);
        }
    }

    /// <summary>
    /// Shows the number of owned item entries over the bag limit, for example "37/200".
    /// </summary>
    public void OnNumInfoChange()
    {
        view.SetPageNumInfo(DataStore.player.Items.Count + "/" + DataStore.GetItemMaxNum());
    }

    /// <summary>
    /// Looks the serial up in the player's items; UseItem does nothing for a null result.
    /// </summary>
    private void DoUsePropsAct(int serial)
    {
        ItemInfo info = DataStore.player.GetItemInfo(serial);
        this.UseItem(info);
    }

    /// <summary>
    /// Lucky bags and keys can always be used, props only when CheckCanUseProp allows, and any
    /// other category or missing item data cannot.
    /// </summary>
    public bool CheckCanUse(ItemInfo iteminfo)
    {
        if (iteminfo.itemData == null)
        {
            return false;
        }

        switch (iteminfo.itemData.Category)
        {
            case (int)ItemType.Prop:
                return CheckCanUseProp(iteminfo);
            case (int)ItemType.LuckyBag:
                return true;
            case (int)ItemType.Key:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// A prop can be used only when its effect adds SP, contest points or explore points and its
    /// BFAmount is zero; missing tab data means it cannot.
    /// </summary>
    private static bool CheckCanUseProp(ItemInfo iteminfo)
    {
        ItemInfoTabData infoTabData = DataStore.GetItemInfoTabData(iteminfo.ID);
        if (infoTabData != null)
        {
            if (infoTabData.Function == (int)ItemEffectType.IET_ADD_SP
                || infoTabData.Function == (int)ItemEffectType.IET_ADD_CONTEST_PT
                || infoTabData.Function == (int)ItemEffectType.IET_ADD_EXPLORE_PT)
            {
                return infoTabData.BFAmount == 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the item to the handler for its category; a null item, missing item data or any other
    /// category does nothing.
    /// </summary>
    public void UseItem(ItemInfo iteminfo)
    {
        if (iteminfo == null || iteminfo.itemData == null)
        {
            return;
        }

        switch (iteminfo.itemData.Category)
        {
            case (int)ItemType.Prop:
                UseItem_Prop(iteminfo);
                break;
            case (int)ItemType.LuckyBag:
                UseItem_LuckyBag(iteminfo);
                break;
            case (int)ItemType.Key:
                UseItem_Key(iteminfo);
                break;
            default:
                break;
        }
        return;

    }

    /// <summary>
    /// True when checkDay equals the day of year (1 to 366) of the current server time.
    /// </summary>
    private bool checkDayOfYear(int checkDay)
    {
        DateTime dt = Util.longToDateTime(DataStore.serverTime);

        return (checkDay == dt.DayOfYear);
    }


    /// <summary>
    /// On success it marks the player data as changed and reloads the current tab; on failure the
    /// screen stays as it was.
    /// </summary>
    public void UseItem_Prop(ItemInfo iteminfo)
    {
        ServerProxy.itemUse(iteminfo.Serial, delegate(Result result) {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();
                this.RenewCurTabPage();
            }
        });

    }

    /// <summary>
    /// Plays the reward animation only when the result holds items, and shows the reward hint when
    /// that animation completes. The data notification and the tab reload run at once and do not
    /// wait for the animation.
    /// </summary>
    private void UseChestResultCallBack(List<ItemGroup> itemgroup, Dictionary<int, byte> checkCardRewardAniData)
    {
        if (itemgroup != null && itemgroup.Count > 0)
        {
            GetCardAniPanel.Create(itemgroup, checkCardRewardAniData, () => {
                RewardHintUI.CreateShowData(itemgroup);
            });
        }

        DataStore.player.notifyChanged();
        this.RenewCurTabPage();       
    }

    /// <summary>
    /// Opens a chest. The card book snapshot is taken before the request and passed on to the
    /// reward animation. The shared result handler reads "newItems" from the response and uses an
    /// empty list when the key is missing.
    /// </summary>
    public void UseItem_LuckyBag(ItemInfo iteminfo)
    {
        Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();
        var UseResult = new Action<object>((getdata) => {
            var newItems = new List<ItemGroup>();
            Dictionary<string, object> json = getdata as Dictionary<string, object>;
            object newItemsObj;
            if (json.TryGetValue("newItems", out newItemsObj))
            {
                newItems = Util.toList<ItemGroup>(newItemsObj as List<object>);
            }

            UseChestResultCallBack(newItems, checkCardRewardAniData);
        });

        ChestData chestData = DataStore.GetChestData(iteminfo.ID);
        // The chest opens without a key when Open is 1 or LockLevel is zero or less; otherwise
        // LockLevel holds the item ID of the key it needs.
        if (chestData.Open == 1 || chestData.LockLevel <= 0)
        {
            ServerProxy.itemChestUse(iteminfo.Serial, delegate(Result result,object reData) {
                if (result == Result.SUCCESS)
                {
                    UseResult(reData);
                }
            });
        }
        else
        {
            int keyitemserial = -1;
            // The first owned key item whose ID equals LockLevel is sent along with the chest.
            foreach (KeyValuePair<int, ItemInfo> v in DataStore.player.Items)
            {
                if (v.Value.itemData.Category == (int)ItemType.Key
                    && chestData.LockLevel == v.Value.ID)
                {
                    keyitemserial = v.Value.Serial;
                    break;
                }
            }
            
            if (keyitemserial != -1)
            {
                ServerProxy.itemChestUse(iteminfo.Serial, keyitemserial, delegate(Result result,object reData) {
                    if (result == Result.SUCCESS)
                    {
                        UseResult(reData);
                    }
                });
            }
            else
            {
                // With no matching key, the message names the missing key item, taken from the
                // item data for LockLevel.
                ItemData itemData = DataStore.GetItemData(chestData.LockLevel);
                if (itemData != ItemData.Null)
                {
                    CentralMsg.ShowMsg(string.Format(GlobalString.Text_NoItemMsg, itemData.Name));
                }
            }
        }
    }

    /// <summary>
    /// The reverse of the lucky-bag path: the key's Chest field gives a chest item ID, and the
    /// first owned stack of that ID whose chest data asks for this key's ID gets opened.
    /// </summary>
    public void UseItem_Key(ItemInfo iteminfo)
    {
        KeyTabData keyData = DataStore.GetKeyData(iteminfo.ID);
        int chestitemserial = -1;
        foreach (KeyValuePair<int, ItemInfo> v in DataStore.player.Items)
        {
            if (v.Value.ID == keyData.Chest)
            {
                ChestData chestData = DataStore.GetChestData(v.Value.ID);
                if (chestData != null && chestData.LockLevel == iteminfo.ID)
                {
                    chestitemserial = v.Value.Serial;
                    break;
                }
            }
        }

        if (chestitemserial != -1)
        {
            Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

            // The chest serial comes first and the key serial second, the same order as in
            // UseItem_LuckyBag.
            ServerProxy.itemChestUse(chestitemserial, iteminfo.Serial, delegate(Result result,object reData) {
                if (result == Result.SUCCESS)
                {
					var newItems = new List<ItemGroup>();
					Dictionary<string, object> json = reData as Dictionary<string, object>;
					object newItemsObj;
					if (json.TryGetValue("newItems", out newItemsObj))
					{
						newItems = Util.toList<ItemGroup>(newItemsObj as List<object>);
					}

					UseChestResultCallBack(newItems, checkCardRewardAniData);
                }
            });
        }
        else
        {
            // With no matching chest, the message names the chest item this key belongs to.
            ItemData itemData = DataStore.GetItemData(keyData.Chest);
            if (itemData != ItemData.Null)
            {
                CentralMsg.ShowMsg(string.Format(GlobalString.Text_NoItemMsg, itemData.Name));
            }
        }
    }
    
    /// <summary>
    /// The sound plays before any check. Prop fragments ask the server to combine and then show the
    /// new item; stage fragments unlock a stage unless the player already has it; any other kind
    /// only plays the sound.
    /// </summary>
    public void DoCombineAct(int id, FragmentData data)
    {
        App.playSound(AudioBox.instance.Magic02Sound);
        if (data.FragmentKind == (int)FragmentType.Prop)
        {
            ServerProxy.itemCombine(id, delegate(Result result) {
                if (result == Result.SUCCESS)
                {
                    // The reward is built locally as one unit of CombinationID for the hint, shown
                    // after the combine animation that uses that item's rarity and icon.
                    List<ItemGroup> rewardgroup = new List<ItemGroup>();
                    ItemGroup iteminfo = new ItemGroup();
                    iteminfo.ID = data.CombinationID;
                    iteminfo.Num = 1;
                    rewardgroup.Add(iteminfo);

                    ItemData itemData = DataStore.GetItemData(data.CombinationID);
                    EquipmentCommonAni.CreateShowData(
                        (byte)itemData.Rare,
                        ResourceMgr.IconKind.IK_PROP,
                        itemData.Icon,
                        GlobalString.Text_SuccessCombine,
                        delegate()
                        {
                            RewardHintUI.CreateShowData(rewardgroup);
                        },
                        EquipmentCommonAni.EffectKind.Combine);

                    view.SetTabRemind(false, RemindManager.instance.CheckAllPropsMaterialRemind());
                    RenewCurTabPage();
                }
            });
        }
        else if (data.FragmentKind == (int)FragmentType.Stage)
        {
            // A stage that is already unlocked shows a message, and no request is sent.
            PlayerSpecialStageData playerspecialstagedata = DataStore.player.GetSpecialStage(data.CombinationID);
            if (playerspecialstagedata != null)
            {
                CentralMsg.ShowMsg(GlobalString.StageCombined);
                return;
            }

            ServerProxy.stageCombine(id, delegate(Result result) {
                if (result == Result.SUCCESS)
                {
                    // Stored for DoGoToStageAct, which the "go now" button in the box below calls.
                    mCombineStageID = data.CombinationID;
                    QuestStageTag questStageTagData = DataStore.GetQuestStageTag(mCombineStageID);
                    // Without tag data the box shows an empty stage name and has no confirm
                    // action.
                    if (questStageTagData == null)
                    {
                        SimpleMsgBox.ShowMsg(
                            string.Format(GlobalString.Msg_FragmentStage, string.Empty),
                            null,
                            null,
                            SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                            GlobalString.Button_GoNow,
                            string.Empty,
                            false
                        );
                    }
                    else
                    {
                        SimpleMsgBox.ShowMsg(
                            string.Format(GlobalString.Msg_FragmentStage, questStageTagData.Name),
                            null,
                            DoGoToStageAct,
                            SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                            GlobalString.Button_GoNow,
                            string.Empty,
                            false
                        );
                    }

                    view.SetTabRemind(false, RemindManager.instance.CheckAllPropsMaterialRemind());
                    RenewCurTabPage();
                }
            });
        }
    }

    /// <summary>
    /// Picks a stage within the combined tag. With no progress (curr 0) it takes the stage with
    /// SortIndex 1; otherwise it takes the first stage met in questStageData whose SortIndex is
    /// above curr, so with curr 2 it is any stage of 3 or more. The UI root is hidden even when no
    /// stage is found.
    /// </summary>
    private void DoGoToStageAct()
    {
        int curstageid = -1;
        PlayerSpecialStageData playerspecialstagedata = DataStore.player.GetSpecialStage(mCombineStageID);
        if (playerspecialstagedata != null)
        {
            if (playerspecialstagedata.curr == 0)
            {
                foreach (KeyValuePair<int, QuestStageData> v in DataStore.questStageData)
                {
                    if (v.Value.TagID == mCombineStageID
                        && v.Value.SortIndex == 1)
                    {
                        curstageid = v.Value.ID;
                        break;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, QuestStageData> v in DataStore.questStageData)
                {
                    if (v.Value.TagID == mCombineStageID
                        && v.Value.SortIndex > playerspecialstagedata.curr)
                    {
                        curstageid = v.Value.ID;
                        break;
                    }
                }
            }
        }

        if (curstageid != -1)
        {
            QuestStageDetailView.Create(curstageid);
        }

        view.HideUIRoot(null);
    }

    /// <summary>
    /// Returns the selected count for a serial, or 0 when it is not selected.
    /// </summary>
    public int OnSetSellSelectNum(int serial)
    {
        int index = mDisassemGroup.FindIndex(t => t.Info.Serial == serial);
        if (index > -1)
        {
            return mDisassemGroup[index].Num;
        }

        return 0;
    }

    /// <summary>
    /// Opens the amount dialog for a sell row. An unselected item starts at its full stack and a
    /// selected one at its current pick, so a stack of 8 with 3 picked opens at 3 with a limit of
    /// 8.
    /// </summary>
    public void SelectAct(ItemInfo info, PropDisassembleObj childObj)
    {
        target = childObj;

        int amount = 0;
        int index = mDisassemGroup.FindIndex(t => t.Info.Serial == info.Serial);

        view.SetSelectNumSubUIActive(true);
        if (index == -1)
        {
            amount = info.Num;
        }
        else
        {
            amount = mDisassemGroup[index].Num;
        }
        view.SetAmountInfo(GlobalString.Text_AmountSelection, info.Num, amount, AmountOkAct, AmountCancelAct);

        mCurIdx = index;    // 找到有這個ID的index
        // A clone is kept, so the confirm works on the item as it was when the dialog opened.
        mCurItemInfo = info.clone();
    }

    /// <summary>
    /// Zero removes an existing selection. An item that was not selected and is confirmed with zero
    /// still gets a zero-count entry, which DoSellAct skips.
    /// </summary>
    private void AmountOkAct(int amount)
    {
        if (mCurIdx == -1)
        {
            this.AddSellList(mCurItemInfo, amount);
        }
        else
        {
            if (amount == 0)
            {
                this.DelSellList(mCurItemInfo);
            }
            else
            {
                this.AddSellList(mCurItemInfo, amount);
            }
        }

        view.SetSelectNumSubUIActive(false);
    }

    private void AmountCancelAct()
    {
        view.SetSelectNumSubUIActive(false);
    }

    /// <summary>
    /// Totals change by the difference only: changing a pick from 3 to 5 adds 2 to the count and 2
    /// times the price to the sell total.
    /// </summary>
    private void AddSellList(ItemInfo info, int num)
    {
        int index = mDisassemGroup.FindIndex(t => t.Info.Serial == info.Serial);
        if (index > -1)
        {
            SetTotalPriceAmount(info, (num - mDisassemGroup[index].Num));
            mDisassemGroup[index].Num = num;
        }
        else  // 需要新增到執行分解封包列表
        {
            SetTotalPriceAmount(info, num);
            mDisassemGroup.Add(new SellData(info, num));
        }

        SetDisassembleCheckBox(info, num);
    }

    /// <summary>
    /// Takes the entry's whole count off the totals before removing it, then clears the row's
    /// checkbox; an unknown serial changes nothing.
    /// </summary>
    private void DelSellList(ItemInfo info)
    {
        int index = mDisassemGroup.FindIndex(t => t.Info.Serial == info.Serial);
        if (index > -1)
        {
            SetTotalPriceAmount(info, -mDisassemGroup[index].Num);
            mDisassemGroup.RemoveAt(index);
            SetDisassembleCheckBox(info, 0);
        }
    }

    /// <summary>
    /// Updates the row saved by SelectAct, not a row looked up by the item.
    /// </summary>
    private void SetDisassembleCheckBox(ItemInfo info, int amount)
    {
        target.SetState(amount);
    }

    /// <summary>
    /// modifynum may be negative: at a price of 40, -3 lowers the count by 3 and the sell total by
    /// 120.
    /// </summary>
    private void SetTotalPriceAmount(ItemInfo info, int modifynum)
    {
        mTotalAmount += modifynum;
        mTotalSellPrice += info.itemData.Price * modifynum;
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mTotalAmount), string.Format(GlobalString.Total_Sell, mTotalSellPrice));
    }

    /// <summary>
    /// Sends the pending selections as one sell request and does nothing when none are pending.
    /// Each stack is sent by its serial in the ID field, and entries with a count of zero or less
    /// are left out.
    /// </summary>
    public void DoSellAct()
    {
        if (mDisassemGroup.Count == 0)
        {
            return;
        }

        List<ItemGroup> items = new List<ItemGroup>();
        for (int i = 0; i < mDisassemGroup.Count; ++i)
        {
            ItemGroup itemdata = new ItemGroup();
            itemdata.ID       = mDisassemGroup[i].Info.Serial;
            itemdata.Num      = mDisassemGroup[i].Num;

            if (mDisassemGroup[i].Num <= 0)
            {
                continue;
            }

            items.Add(itemdata);
        }

        // The success path runs only when the response holds "income": it shows that amount,
        // clears the selection, notifies the player data and rebuilds the page. Without that key
        // the selection is kept.
        ServerProxy.itemSell(items, delegate(Result result, object data) {
            if (result == Result.SUCCESS)
            {
                Dictionary<string, object> json = data as Dictionary<string, object>;
                object incomeObj;
                if(json.TryGetValue("income", out incomeObj))
                {
                    CentralMsg.ShowMsg(string.Format(GlobalString.Total_Sell, Util.convertObject<int>(incomeObj)));
                    this.ClearSellList();
                    DataStore.player.notifyChanged();
                    view.SetTabRemind(false, RemindManager.instance.CheckAllPropsMaterialRemind());
                    ShowCurTabPage();
                }
            }
        });
    }
}
