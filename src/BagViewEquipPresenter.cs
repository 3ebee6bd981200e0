/*
 * Runs the equipment bag as three tabs over an IBagView: equipment list, materials/fragments, and
 * sell. Each tab's items come from an IPropsRepository, filtered by the current filter kind and
 * parameter. Init waits for the background asset, sets up the view and schedules FirstShow for the
 * next frame; after that, tab and filter changes rebuild the active tab through ShowCurTabPage,
 * while RenewCurTabPage refreshes the existing cells in place. The view's recycled list cells call
 * back into the OnSet*Child and OnRenew*Child methods, which index into the cached list of the
 * matching tab. Serials picked for selling are kept in mSellGroup, cleared whenever the sell tab
 * is rebuilt, and sent to the server by DoSellOk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BagViewEquipPresenter
{
    private IBagView view;
    /// <summary>
    /// Serials of the items picked for selling. Add is always guarded by Contains, so each serial
    /// appears at most once, and its size drives the "total selected" label.
    /// </summary>
    private BetterList<int> mSellGroup = new BetterList<int>();
    /// <summary>
    /// Per-tab cached lists, replaced on each rebuild or renew; a cell's row index is only
    /// meaningful against the list most recently fetched for its tab.
    /// </summary>
    private List<ItemInfo> mNormalList = new List<ItemInfo>();
    private List<ItemInfo> mFragmentList = new List<ItemInfo>();
    private List<ItemInfo> mSellList = new List<ItemInfo>();
    /// <summary>
    /// Supplies the filtered lists; the one-argument constructor fills it with a new
    /// PropsRepository.
    /// </summary>
    private IPropsRepository repository;

    private BagTabKind mCurTabKind;
    private BagFilterSelection mCurFilterKind;
    /// <summary>
    /// Meaning depends on mCurFilterKind: for Rank it is a zero-based rank index, for Kind it is
    /// the equipment kind value.
    /// </summary>
    private int mCurFilterParamIdx;


    /// <summary>
    /// Chains to the two-argument constructor with a fresh PropsRepository.
    /// </summary>
    public BagViewEquipPresenter(IBagView view)
        : this(view, new PropsRepository())
    {
    }

    public BagViewEquipPresenter(IBagView view, IPropsRepository repository)
    {
        this.view = view;
        this.repository = repository;
    }

    /// <summary>
    /// Coroutine body that yields per frame. The view is only configured after the background
    /// loader's callback has set the flag, so if that callback never runs, setup never happens.
    /// </summary>
    public System.Collections.IEnumerator Init()
    {
        //加载背景图片
        bool backgrooundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", (x) =>
        {
            backgrooundLoaded = true;
        });
        // Polls once per frame until the load callback has fired.
        while (!backgrooundLoaded)
        {
            yield return null;
        }
        yield return null;

        view.SetTitle(GlobalString.EquipmentBag);
        view.SetTabLbl(GlobalString.Equipment, GlobalString.Material, GlobalString.Sell);

        view.ChangeBackground("UI_bg_items");   //通知背景控制器背景

        view.SetSellSelectRankBtn(true);
        view.SetSortingBtn(true);
        SetFilterText();
        yield return null;
        // FirstShow runs a frame later, after the yield above, not inside this coroutine.
        App.runAtNextFrame(FirstShow);
    }

    private void SetFilterText()
    {
        // A filter kind other than these three leaves the label unchanged.
        switch (mCurFilterKind)
        {
            case BagFilterSelection.All:
                view.SetFilterText(GlobalString.Text_BagFilterShowAll);
                break;
            case BagFilterSelection.Rank:
                // The stored index is zero-based, so index 0 asks GetRankStr for rank 1.
                view.SetFilterText(string.Format(GlobalString.Text_BagFilterBtnRank, CardDataController.GetRankStr((byte)(mCurFilterParamIdx + 1))));
                break;
            case BagFilterSelection.Kind:
                view.SetFilterText(string.Format(GlobalString.Text_BagFilterBtnEquipKind, CardDataController.GetEquipKindName((byte)mCurFilterParamIdx)));
                break;
        }
    }

    /// <summary>
    /// Builds the active tab from scratch through ShowCurTabPage, which hands the view its template
    /// cell; OnShow differs only in calling RenewCurTabPage, which keeps the existing cells.
    /// </summary>
    public void FirstShow()
    {
        view.SetPageNumInfo(string.Format(GlobalString.TotalSelect, 0));
        // Sets the page info to the current item count against the bag capacity.
        OnNumInfoChange();
        ShowCurTabPage();

        view.SetTabRemind(RemindManager.instance.CheckAllEquipmentRefineRemind(), RemindManager.instance.CheckAllEquipmentMaterialRemind());
    }

    public void OnShow()
    {
        view.SetPageNumInfo(string.Format(GlobalString.TotalSelect, 0));
        OnNumInfoChange();
        RenewCurTabPage();
        view.SetTabRemind(RemindManager.instance.CheckAllEquipmentRefineRemind(), RemindManager.instance.CheckAllEquipmentMaterialRemind());
    }

    /// <summary>
    /// 选择页面
    /// </summary>
    public void ChangeTab(int tabkind)
    {
        // The integer goes through its string form and back into BagTabKind, so tab numbers sent
        // by the view must match the enum values.
        mCurTabKind = (BagTabKind)int.Parse(tabkind.ToString());
        ShowCurTabPage();
    }

    /// <summary>
    /// Refetches the active tab's list with the current filter and lets the view decide, from the
    /// new count, whether its panel has to be reset before the cells are refreshed.
    /// </summary>
    public void RenewCurTabPage()
    {
        bool clearview = false;
        switch (mCurTabKind)
        {
            case BagTabKind.List:
                mNormalList = repository.GetEquipList(mCurFilterKind, mCurFilterParamIdx);
                clearview = view.CheckNormalPanelNeedReset(mNormalList.Count);
                view.SetNormalWrapMinIndex(mNormalList.Count);
                view.RenewNormalListChild(clearview);
                break;
            case BagTabKind.Fragment:
                mFragmentList = repository.GetEquipMaterialList(mCurFilterKind, mCurFilterParamIdx);
                clearview = view.CheckFragmentPanelNeedReset(mFragmentList.Count);
                view.SetFragmentWrapMinIndex(mFragmentList.Count);
                view.RenewFragmentListChild(clearview);
                break;
            case BagTabKind.Sell:
                // The selection is dropped because the refetched sell list may no longer contain
                // the chosen serials; the label below is reset to zero to match.
                mSellGroup.Clear();
                mSellList = repository.GetEquipSellList(mCurFilterKind, mCurFilterParamIdx);
                clearview = view.CheckSellPanelNeedReset(mSellList.Count);
                view.SetSellWrapMinIndex(mSellList.Count);
                view.RenewSellListChild(clearview);
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                break;
        }
    }

    /// <summary>
    /// Highlights the active tab, refetches its list and initialises the view's wrap list with a
    /// cloned cell object from GetEquipCloneChildObj.
    /// </summary>
    public void ShowCurTabPage()
    {
        switch (mCurTabKind)
        {
            case BagTabKind.List:
                view.SetTabLabl(true, false, false);
                mNormalList = repository.GetEquipList(mCurFilterKind, mCurFilterParamIdx);
                view.SetNormalWrapMinIndex(mNormalList.Count);
                view.SetInitNormalChild(view.GetEquipCloneChildObj(mCurTabKind));
                break;
            case BagTabKind.Fragment:
                view.SetTabLabl(false, true, false);
                mFragmentList = repository.GetEquipMaterialList(mCurFilterKind, mCurFilterParamIdx);
                view.SetFragmentWrapMinIndex(mFragmentList.Count);
                view.SetInitFragmentChild(view.GetEquipCloneChildObj(mCurTabKind));
                break;
            case BagTabKind.Sell:
                mSellGroup.Clear();
                view.SetTabLabl(false, false, true);
                mSellList = repository.GetEquipSellList(mCurFilterKind, mCurFilterParamIdx);
                view.SetSellWrapMinIndex(mSellList.Count);
                view.SetInitSellChild(view.GetEquipCloneChildObj(mCurTabKind));
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                break;
        }
    }

    /// <summary>
    /// Called when a recycled cell is bound to a row. DataIndex is stored even when the index is
    /// out of range, so a later OnRenewNormalChild can check it again; such cells are hidden rather
    /// than filled.
    /// </summary>
    public void OnSetNormalChild(GameObject obj, int realIndex)
    {
        EquipCardListChild listchild = obj.GetComponent<EquipCardListChild>();
        listchild.DataIndex = realIndex;
        if (realIndex < 0 || realIndex >= mNormalList.Count)
        {
            listchild.SetChildActive(false);
            return;
        }
        listchild.SetChildActive(true);
        // During the newbie guide, the first row's third button is handed to the guide as step 0.
        if (realIndex == 0 && view.CheckIsInNewbie())
        {
            view.SetNewbie(0, listchild.Btn3);
        }
        SetNormalData(listchild, realIndex);
    }

    /// <summary>
    /// Sets the row's buttons by equipment kind. Treasure gets only refine, Material gets no
    /// buttons and returns early, so its refine reminder object is left as it was, and every other
    /// kind gets level-up and refine.
    /// </summary>
    private void SetNormalData(EquipCardListChild listchild, int realIndex)
    {
        ItemInfo data = mNormalList[realIndex];
        listchild.Serial = data.Serial;
        listchild.mHintAct = DoHintAct;
        SetNormalData_SubData(listchild, data);
        if (data.equipmentData.Kind == (byte)EquipmentType.Treasure)  //洗炼
        {
            listchild.SetBtnActive(false, true, false);
            listchild.BtnLb2.text = GlobalString.EquipmentRefine;
            listchild.mBtn2Act = DoRefineAct;
        }
        else if (data.equipmentData.Kind == (byte)EquipmentType.Material) //劳作
        {
            listchild.SetBtnActive(false, false, false);
            return;
        }
        else
        {
            listchild.SetBtnActive(true, true, false);
            listchild.BtnLb1.text = GlobalString.EquipmentLvUp;
            listchild.BtnLb2.text = GlobalString.EquipmentRefine;
            listchild.mBtn1Act = DoLvUpAct;
            listchild.mBtn2Act = DoRefineAct;
        }
        // Shows the refine reminder dot when RemindManager reports a refine is available for this
        // item.
        NGUITools.SetActive(listchild.Remind2Obj, RemindManager.instance.CheckEquipmentRefineRemind(data));
    }

    /// <summary>
    /// Fills the text and icons shared by the normal rows. A positive Holder means the item is worn
    /// by that card; if the card is not found, the "dressed" text is still formatted, with an empty
    /// name. Missing SubData blanks the level, rank and effect texts.
    /// </summary>
    private void SetNormalData_SubData(EquipCardListChild listchild, ItemInfo data)
    {
        string state = string.Empty;
        int holder = -1;
        if (data.SubData!=null)
        {
            holder = data.SubData.Holder;
        }
        if (holder > 0)
        {
            CardInfo card = DataStore.player.GetCardInfo(holder);
            if (card != null)
            {
                state = CardDataController.GetCardNameReplace(card.ID, card.data.Name);
            }
            state = string.Format(GlobalString.EquipmentDressed, state);
        }
        CardDataController.SetItemNameLabel(data, listchild.Name);
        listchild.Level.text = data.SubData != null ? data.SubData.Level.ToString() : string.Empty;
        listchild.State.text = state;
        // Rank value 3 is shown as "+3".
        listchild.IconLv.text = data.SubData != null ? string.Format("+{0}", data.SubData.RankValue) : string.Empty;
        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, listchild.FrameSp);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, listchild.Icon);
        listchild.RankGroup.SetEquipRankSp(data.equipmentData);
        // Material items have no effect, so the effect icon is hidden and the text cleared.
        if (data.equipmentData.Kind == (byte)EquipmentType.Material) //劳作
        {
            listchild.EffectSprite.gameObject.SetActive(false);
            listchild.Effect.text = string.Empty;
        }
        else
        {
            listchild.EffectSprite.gameObject.SetActive(true);
            ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, listchild.EffectSprite);
            listchild.Effect.text = data.SubData != null ? CardDataController.GetEffectValueStr(data.equipmentData, data.SubData.Level, data.SubData.RankValue) : string.Empty;
        }
    }

    public void OnSetFragmentChild(GameObject obj, int realIndex)
    {
        CombineObj listchild = obj.GetComponent<CombineObj>();
        listchild.DataIndex = realIndex;
        // Out-of-range rows are hidden, the same way as on the normal tab.
        if (realIndex < 0 || realIndex >= mFragmentList.Count)
        {
            listchild.SetChildActive(false);
            return;
        }
        listchild.SetChildActive(true);
        SetFragmentData(listchild, realIndex);
    }
    /// <summary>
    /// Binds a fragment row. A null item or missing fragment data returns early, leaving the rest
    /// of the cell as it was last drawn.
    /// </summary>
    private void SetFragmentData(CombineObj listchild, int realIndex)
    {
        ItemInfo data = mFragmentList[realIndex];
        if (data == null) return;
        listchild.mID = data.ID;
        listchild.BtnLb1.text = GlobalString.Text_EquipmentConbine;
        listchild.IconLv.text = string.Empty;
        CardDataController.SetItemTextureWithFrame(data.clone().itemData, listchild.Icon, listchild.FrameSp, listchild.Name);
        listchild.mFragmentdata = DataStore.GetFragmentData(data.ID);
        if (listchild.mFragmentdata == null) return;
        // Combining is enabled once the player's count for this ID reaches CombinationNum; with 5
        // owned and 10 needed the button is disabled and the count reads 5/10. The two branches
        // differ only in the button state and the colour tag of the count.
        if (DataStore.player.GetItemNum(data.ID) >= listchild.mFragmentdata.CombinationNum)
        {
            Util.enableButton(listchild.BtnObj, true);
            listchild.Num.text = string.Format("[00ff00]{0}/{1}[-]", data.Num, listchild.mFragmentdata.CombinationNum);
        }
        else
        {
            Util.enableButton(listchild.BtnObj, false);
            listchild.Num.text = string.Format("[ff0000]{0}/{1}[-]", data.Num, listchild.mFragmentdata.CombinationNum);
        }
        listchild.mBtnAct = DoCombineAct;
        listchild.mHintAct = DoFragmentHintAct;
    }

    public void OnSetSellChild(GameObject obj, int realIndex)
    {
        DisassembleChild listchild = obj.GetComponent<DisassembleChild>();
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
    /// Binds a sell row. SubData is read directly here, while the normal tab checks SubData for
    /// null first.
    /// </summary>
    public void SetSellData(DisassembleChild listchild, int realIndex)
    {
        ItemInfo data = mSellList[realIndex];
        listchild.Serial = data.Serial;
        listchild.HintAct = DoHintAct;
        listchild.SelectAct = SelectAct;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, listchild.Icon);
        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, listchild.FrameSp);
        CardDataController.SetItemNameLabel(data, listchild.Name);
        listchild.RankGroup.SetEquipRankSp(data.equipmentData);
        listchild.IconLv.text = string.Format("+{0}", data.SubData.RankValue);
        listchild.Level.text = data.SubData.Level.ToString();
        // The checkmark comes from mSellGroup, so a selection survives cells being recycled while
        // scrolling.
        listchild.SetSelect(OnSetSellSelectNum(data.Serial) > 0 ? true : false);
        if (data.equipmentData.Kind == (byte)EquipmentType.Material)  //劳作
        {
            listchild.Effect.text = string.Empty;
            listchild.EffectSprite.gameObject.SetActive(false);
        }
        else
        {
            if (data.equipmentData != null)
            {
                listchild.Effect.text = CardDataController.GetEffectValueStr(data.equipmentData, data.SubData.Level, data.SubData.RankValue);
            }
            else
            {
                listchild.Effect.text = string.Empty;
            }
            listchild.EffectSprite.gameObject.SetActive(true);
            ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, listchild.EffectSprite);
        }
        // Holder zero or below means the item is not equipped, so the state text is cleared.
        if (data.SubData.Holder <= 0)
        {
            listchild.State.text = string.Empty;
        }
        else
        {
            CardInfo card = DataStore.player.GetCardInfo(data.SubData.Holder);
            if (card != null)
            {
                listchild.State.text = string.Format(GlobalString.EquipmentDressed, CardDataController.GetCardNameReplace(card.ID, card.data.Name));
            }
        }
    }
    /// <summary>
    /// Refreshes a cell using the DataIndex stored by OnSetNormalChild. Returns false and hides the
    /// cell when that index no longer fits the refetched list.
    /// </summary>
    public bool OnRenewNormalChild(GameObject obj)
    {
        EquipCardListChild listchild = obj.GetComponent<EquipCardListChild>();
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
        DisassembleChild listchild = obj.GetComponent<DisassembleChild>();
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
    /// <summary>
    /// 装备升级操作
    /// </summary>
    public void DoLvUpAct(int serial)
    {
        ItemInfo data = DataStore.player.GetItemInfo(serial);
        if (data.SubData.Level >= data.equipmentData.LimitLv)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.EquipmentLvLimitMsg);
            return;
        }
        else if (data.SubData.Level >= DataStore.player.Level)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.EquipmentPlayerLimitMsg);
            return;
        }
        App.playSound(AudioBox.instance.Btn03Sound);
        // Hides the bag UI before the level-up screen is created.
        view.SetUIActive(false);
        EquipLvUp.CreateShowData(serial);
    }

    /// <summary>
    /// 装备洗炼操作
    /// </summary>
    public void DoRefineAct(int serial)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        view.SetUIActive(false);
        // Hands RefineAct to the refine screen as the operation to run, together with the view's
        // PopView.
        EquipRefine.CreateShowData(serial, RefineAct, view.PopView);
    }

    /// <summary>
    /// Sends the refine through a newly created PropsRepository. On success it runs the caller's
    /// callback first, then removes the consumed material's cell from EquipList by its serial; on
    /// failure it only forwards to the caller's callback.
    /// </summary>
    private void RefineAct(int serial, int materialserial, Action successAct, Action failureAct)
    {
        IPropsRepository repository = new PropsRepository();
        repository.SetEquipmentRefine(
            serial, 
            materialserial,
            () =>
            {
                if (successAct != null)
                {
                    successAct();
                }
                EquipList.DelChildObj(materialserial);
            },
            () =>
            {
                if (failureAct != null)
                {
                    failureAct();
                }
            }
        );
    }

    /// <summary>
    /// 装备碎片合成操作
    /// </summary>
    public void DoCombineAct(int id, FragmentData fragmentdata)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        ServerProxy.itemCombine(id, (Result result) =>
        {
            if (result == Result.success)
            {
                List<ItemGroup> data = new List<ItemGroup>();

                ItemGroup itemGroup = new ItemGroup();
                itemGroup.ID = fragmentdata.CombinationID;
                itemGroup.Num = 1;
                data.Add(itemGroup);
                var itemInfo = DataStore.GetItemData(fragmentdata.CombinationID);
                var equipmentInfo = DataStore.GetEquipmentData(fragmentdata.CombinationID);
                EquipmentCommonAni.CreateShowData(equipmentInfo.BaseRank, ResourceMgr.IconKind.IK_PROP, itemInfo.Icon
                    , GlobalString.Text_SuccessCombine, () => RewardHintUI.CreateShowData(data), EquipmentCommonAni.EffectKind.Combine);
                view.SetTabRemind(RemindManager.instance.CheckAllEquipmentRefineRemind(), RemindManager.instance.CheckAllEquipmentMaterialRemind());
                ShowCurTabPage();
            }
        });
    }
    /// <summary>
    /// 数值信息改变
    /// </summary>
    public void OnNumInfoChange()
    {
        // Shows item count over capacity, e.g. 45 items in a 200-slot bag gives "45/200".
        view.SetPageNumInfo(string.Format("{0}/{1}", DataStore.player.Items.Count, DataStore.GetItemMaxNum()));
    }

    /// <summary>
    /// 显示详细信息
    /// </summary>
    public void DoHintAct(int serial)
    {
        ItemHintView.CreateShowData(serial);
    }
    public void DoFragmentHintAct(FragmentData data)
    {
        ItemHintView.CreateShowDataByID(data.CombinationID, 1, 0);
    }

    ///<summary>
    ///分解设置选中数量
    ///</summary>
    public int OnSetSellSelectNum(int serial)
    {
        // Returns 1 or 0, since a serial appears in the group at most once.
        return mSellGroup.Contains(serial) ? 1 : 0;
    }
    /// <summary>
    /// Adds or removes the serial according to the checkbox, then updates the selected-count label.
    /// </summary>
    public void SelectAct(int serial, bool isSelect)
    {
        if (isSelect)
        {
            if (!mSellGroup.Contains(serial))
            {
                mSellGroup.Add(serial);
            }
        }
        else
        {
            if (mSellGroup.Contains(serial))
            {
                mSellGroup.Remove(serial);
            }
        }
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
    }
    /// <summary>
    /// Auto-selects every sellable item of base rank 2 or lower and deselects higher ranks. A
    /// serial not in the freshly fetched list is left as it is.
    /// </summary>
    public void DoSelectRank()
    {
        // Fetched anew with the current filter, instead of reading the cached mSellList.
        List<ItemInfo> list = repository.GetEquipSellList(mCurFilterKind, mCurFilterParamIdx);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].equipmentData.BaseRank > 2)
            {
                if (mSellGroup.Contains(list[i].Serial))
                {
                    mSellGroup.Remove(list[i].Serial);
                }
            }
            else if (!mSellGroup.Contains(list[i].Serial))
            {
                mSellGroup.Add(list[i].Serial);
            }
        }
        if (mSellGroup.size == 0)
        {
            CentralMsg.ShowMsg(GlobalString.Text_NoSelectTarget);
            App.playSound(AudioBox.instance.Error01Sound);
        }
        else
        {
            App.playSound(AudioBox.instance.Btn04Sound);
        }
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
        // Passing false refreshes the existing sell cells, so their checkmarks follow the new
        // selection.
        view.RenewSellListChild(false);
    }
    /// <summary>
    /// Sends the selected serials for decomposition; it returns at once when nothing is selected.
    /// </summary>
    public void DoSellOk()
    {
        if (mSellGroup.size == 0)
        {
            return;
        }
        List<int> intList = new List<int>();
        for (int i = 0; i < mSellGroup.size; i++)
        {
            intList.Add(mSellGroup[i]);
        }
        // The card book is copied before the request, so the reward animation receives the state
        // from before the decompose.
        var checkCardRewardAniData = DataStore.player.GetCardBookClone();
        ServerProxy.itemDecompose(intList.ToArray(), delegate(Result result, object data)
        {
            if (result == Result.success)
            {
                var response = data as Dictionary<string,object>; 
                object obj;
                // Rewards are only shown when the response has a "newItems" entry; the player
                // notify and tab rebuild happen either way on success.
                if ( response.TryGetValue("newItems", out obj))
                {
                    var rewardlist = Util.toList<ItemGroup>(obj as List<object>);
                    GetCardAniPanel.Create(rewardlist, checkCardRewardAniData, () =>
                    {
                        RewardHintUI.CreateShowData(rewardlist);
                    });
                }

                DataStore.player.notifyChanged();
                view.SetTabRemind(RemindManager.instance.CheckAllEquipmentRefineRemind(), RemindManager.instance.CheckAllEquipmentMaterialRemind());
                // Rebuilding the sell tab clears mSellGroup, so the decomposed serials are no
                // longer selected.
                ShowCurTabPage();
            }
        });
    }

    public void OnSorting()
    {
        // The sorting view reports the chosen filter kind and parameter. Choosing the filter
        // already in use does nothing; otherwise the filter is stored, the label updated and the
        // active tab rebuilt.
        BagSortingView.CreateEquipFilter((filterKind, paramData) =>
        {
            if (mCurFilterKind == filterKind && mCurFilterParamIdx == paramData)
            {
                return;
            }
            mCurFilterKind = filterKind;
            mCurFilterParamIdx = paramData;
            SetFilterText();
            ShowCurTabPage();
        });
    }
}
