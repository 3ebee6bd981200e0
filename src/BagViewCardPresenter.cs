/*
 * Drives a bag screen with three tabs (partner cards, card materials, cards to sell), taking data
 * from an IPropsRepository and pushing it into an IBagView. Init is a coroutine: it waits for the
 * background texture, sets labels and buttons, then schedules FirstShow for the next frame. The
 * current tab, filter kind and filter index decide which repository list is fetched into a cached
 * list. The view's wrap-content rows then call back OnSet*Child or OnRenew*Child with indices into
 * that list. Sell choices are kept as card serials in mSellGroup, which is cleared whenever the
 * sell page is rebuilt and is sent to the server by DoSellOk.
 */
using System.Collections.Generic;

public class BagViewCardPresenter
{
    /// <summary>
    /// Every UI change made by this presenter goes through this interface; the presenter never
    /// touches row objects except those the view hands to the child callbacks.
    /// </summary>
    private IBagView view;

    /// <summary>
    /// Supplies the filtered card, material and sell lists and the sell request; the one-argument
    /// constructor fills it with a new PropsRepository.
    /// </summary>
    private IPropsRepository repository;

    /// <summary>
    /// X coordinate given to Btn3 on each non-material normal row; the button keeps its current y,
    /// and z is set to 0.
    /// </summary>
    public float GiftChildPos = 5.0f;

    /// <summary>
    /// Starts at the enum's default value and changes only through ChangeTab.
    /// </summary>
    private BagTabKind mCurTabKind;
    private BagFilterSelection mCurFilterKind;
    /// <summary>
    /// Its meaning depends on mCurFilterKind: for Rank, SetFilterText shows rank index+1 (0 shows
    /// rank 1); for Kind it is passed unchanged as the job value.
    /// </summary>
    private int mCurFilterParamIdx;

    //Sell候选list
    private BetterList<int>           mSellGroup    = new BetterList<int>();
    /// <summary>
    /// Merged rewards of one sell request; cleared at the start of each DoSellOk and filled in the
    /// server callback.
    /// </summary>
    private List<ItemGroup>           rewardlist    = new List<ItemGroup>();
    /// <summary>
    /// Row callbacks index these cached lists by realIndex, so each list must be refetched before
    /// the view is told to redraw its rows.
    /// </summary>
    private List<CardInfo>            mNormalList   = new List<CardInfo>();
    private List<ItemInfo>            mFragmentList = new List<ItemInfo>();
    private List<CardInfo>            mSellList     = new List<CardInfo>();

    public BagViewCardPresenter(IBagView view) : this(view, new PropsRepository()) { }

    public BagViewCardPresenter(IBagView view, IPropsRepository repository)
    {
        this.view = view;
        this.repository = repository;        
    }

    public System.Collections.IEnumerator Init()
    {
        // Set by the loader callback; the loop below yields one frame at a time until that
        // happens, so no view setup runs before the background has loaded.
        bool backgrooundLoaded = false;

        // 读取backgroundpicture
        AssetLoader.loadUiBackground("UI_bg_items", (tex) =>
        {
            backgrooundLoaded = true;
        });

        // waitingpicture片读取完
        while (!backgrooundLoaded)
        {
            yield return null;
        }

        yield return null;

        view.SetTitle(GlobalString.Button_CharacterView);

        view.SetTabLbl(GlobalString.Text_Partner, GlobalString.Material, GlobalString.Sell);
        view.ChangeBackground("UI_bg_items");
        view.SetSellSelectRankBtn(true);
        view.SetSortingBtn(true);

        SetFilterText();

        yield return null;
        // FirstShow is deferred through App.runAtNextFrame rather than called here, so it runs a
        // frame after the labels and filter text are set.
        App.runAtNextFrame(FirstShow);
    }
    /// <summary>
    /// 设置filter按钮文字
    /// </summary>
    private void SetFilterText()
    {
        // Filter kinds with no case here leave the button text unchanged.
        switch (mCurFilterKind)
        {
            case BagFilterSelection.All:
                view.SetFilterText(GlobalString.Text_BagFilterShowAll);
                break;
            case BagFilterSelection.Rank:
                view.SetFilterText(string.Format(GlobalString.Text_BagFilterBtnRank, CardDataController.GetRankStr((byte)(mCurFilterParamIdx + 1))));
                break;
            case BagFilterSelection.Kind:
                view.SetFilterText(string.Format(GlobalString.Text_BagFilterBtnJob, CardDataController.GetCardJobName((byte)(mCurFilterParamIdx))));
                break;
        }
    }
    /// <summary>
    /// 第一次printout
    /// </summary>
    public void FirstShow()
    {
        // Unlike OnShow, this goes through ShowCurTabPage, which sets up the child template for
        // the tab instead of only refreshing rows.
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
        OnNumInfoChange();
        ShowCurTabPage();
        view.SetTabRemind(RemindManager.instance.CheckAllPartnerRefineRemind(true), 
                         RemindManager.instance.CheckAllPartnerMaterialRemind());
    }

	/// <summary>
	/// 回到界面时更新
	/// </summary>
	public void OnShow()
    {
        // Used when returning to the screen: RenewCurTabPage refetches data but keeps the existing
        // rows and lets the view decide whether the scroll position must reset.
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
        OnNumInfoChange();
        RenewCurTabPage();
        view.SetTabRemind(RemindManager.instance.CheckAllPartnerRefineRemind(true), RemindManager.instance.CheckAllPartnerMaterialRemind());
    }
	/// <summary>
	/// switchTab kindpage
	/// </summary>
	public void ChangeTab(int tabkind)
	{
		// Enum.Parse accepts any numeric string, so an int with no matching member still parses;
		// the switches in ShowCurTabPage and RenewCurTabPage then match no case and nothing is
		// shown.
		mCurTabKind = (BagTabKind)System.Enum.Parse (typeof(BagTabKind), tabkind.ToString ());
		ShowCurTabPage ();
	}

	/// <summary>
	/// 更新current Tabpage
	/// </summary>
	public void RenewCurTabPage()
	{
		// Each case refetches the list with the current filter, asks the view whether the panel
		// must scroll back based on the new count, sizes the wrap content by that count, then
		// redraws the rows.
		switch (mCurTabKind)
		{
            case BagTabKind.List:
                mNormalList = repository.GetCardList(mCurFilterKind, mCurFilterParamIdx);
                bool isResetPosition = view.CheckNormalPanelNeedReset(mNormalList.Count);
                view.SetNormalWrapMinIndex(mNormalList.Count);
                view.RenewNormalListChild(isResetPosition);
			break;
		case BagTabKind.Fragment:
                mFragmentList = repository.GetCardMaterialList(mCurFilterKind, mCurFilterParamIdx);
                isResetPosition = view.CheckFragmentPanelNeedReset(mFragmentList.Count);
                view.SetFragmentWrapMinIndex(mFragmentList.Count);
                view.RenewFragmentListChild(isResetPosition);
			break;
		case BagTabKind.Sell:
                // The sell list is refetched, so earlier choices are dropped and the shown total
                // is reset to 0 a few lines below.
                mSellGroup.Clear();
                mSellList = repository.GetCardSellList(mCurFilterKind, mCurFilterParamIdx);
                isResetPosition = view.CheckSellPanelNeedReset(mSellList.Count);
                view.SetSellWrapMinIndex(mSellList.Count);
                view.RenewSellListChild(isResetPosition);
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
			break;
		}
	}
	/// <summary>
	/// printcurrent Tabpage
	/// </summary>
	public void ShowCurTabPage()
	{
		// Same fetches as RenewCurTabPage, but also marks which tab label is active (exactly one
		// flag true) and hands the view a fresh child template for the tab.
		switch (mCurTabKind)
		{
            case BagTabKind.List:
                view.SetTabLabl(true, false, false);
                mNormalList = repository.GetCardList(mCurFilterKind, mCurFilterParamIdx);
                view.SetNormalWrapMinIndex(mNormalList.Count);
                view.SetInitNormalChild(view.GetCardCloneChildObj(mCurTabKind));
                break;
            case BagTabKind.Fragment:
                view.SetTabLabl(false, true, false);
                mFragmentList = repository.GetCardMaterialList(mCurFilterKind, mCurFilterParamIdx);
                view.SetFragmentWrapMinIndex(mFragmentList.Count);
                view.SetInitFragmentChild(view.GetCardCloneChildObj(mCurTabKind));
                break;
            case BagTabKind.Sell:
                mSellGroup.Clear();
                view.SetTabLabl(false, false, true);
                mSellList = repository.GetCardSellList(mCurFilterKind, mCurFilterParamIdx);
                view.SetSellWrapMinIndex(mSellList.Count);
                view.SetInitSellChild(view.GetCardCloneChildObj(mCurTabKind));
                view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, 0), string.Empty);
                break;
		}
	}

	/// <summary>
	/// WrapContent SetInitChild
	/// </summary>
	public void OnSetNormalChild(UnityEngine.GameObject obj, int realIndex)
	{
		// DataIndex is stored before the range check so OnRenewNormalChild can later reuse the
		// same index; rows past the list end are hidden rather than filled.
		EquipCardListChild listchild = obj.GetComponent<EquipCardListChild>();
        listchild.DataIndex = realIndex;
		if (realIndex < 0 || realIndex >= mNormalList.Count)
		{
            listchild.SetChildActive(false);
			return ;
		}

        listchild.SetChildActive(true);
        // 新手guide用
		if (realIndex == 0 && view.CheckIsInNewbie())
        {
            view.SetNewbie(BagNewbieGuideStep.ReplaceBulkAutoCard, listchild.Btn3);
        }
        SetNormalData(listchild, realIndex);
        
	}
	/// <summary>
	/// Fills one card row. Experience-material or common-material cards get all three buttons
	/// hidden, no friendship display and an empty power label. Other cards get the buttons, a gift
	/// button enabled only if CheckCanBeGift passes, and a hint callback. The three button
	/// callbacks and labels are assigned in both cases.
	/// </summary>
	private void SetNormalData(EquipCardListChild listchild,int realIndex)
	{
		CardInfo data = mNormalList[realIndex];
		listchild.Serial = data.Serial;
        CardDataController.SetCardNameLabel(data, listchild.Name);
		listchild.Level.text = data.Lv.ToString();
		listchild.Effect.text = string.Empty;
		listchild.State.text = string.Empty;
        listchild.IconLv.text = string.Format("+{0}", data.RankValue);
		CardDataController.SetFrame(eFrameSpKind.card, data.data.Rank, listchild.FrameSp);
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.data.RoleTextureName, listchild.Icon);
        listchild.RankGroup.SetCardRankSp(data.data);
		listchild.EffectSprite.gameObject.SetActive(false);
		if (data.data.Job == (int)eCardJob.ExpMaterial || data.IsCommonMaterial)
		{
			listchild.SetBtnActive(false, false, false);
			listchild.FriendshipPointLbl.gameObject.SetActive(false);
			listchild.BattlePowerLbl.text = string.Empty;
		}
		else
		{
            listchild.SetBtnActive(true, true, true);
            listchild.Btn3.transform.localPosition = new UnityEngine.Vector3(GiftChildPos, listchild.Btn3.transform.localPosition.y, 0);
            bool canBeGift = data.CheckCanBeGift();            
			Util.enableButton(listchild.Btn3, canBeGift);
            listchild.BattlePowerLbl.text = string.Format(GlobalString.Text_BattlePowerValueChange, data.FightingPoint);
			// Friendship is hidden for the main role, for cards without card data, and for cards
			// whose FriendStage is 0.
			if (CardDataController.CheckIsMainRole(data.ID) || data.data == null || data.data.FriendStage == 0)
			{
				listchild.FriendshipPointLbl.gameObject.SetActive(false);
			}
			else
			{
				listchild.FriendshipPointLbl.gameObject.SetActive(true);
				// Traced: 500 points fills the bar to 0.5 with no effect; 1000 or more fills it to
				// 1 and turns the effect on.
				listchild.FriendshipEffect.SetActive(data.FriendshipPoint >= 1000);
                listchild.FriendshipPointLbl.text = data.FriendshipPoint.ToString();
				listchild.FriendshipPointSp.fillAmount = ((float)data.FriendshipPoint/1000f);
			}
            listchild.mHintAct = DoHintAct;
		}
		listchild.mBtn1Act = DoLvUpAct;
		listchild.mBtn2Act = DoBreak;
		listchild.mBtn3Act = DoGiftAct;
		listchild.BtnLb1.text = GlobalString.LvUp;
		listchild.BtnLb2.text = GlobalString.Break;
		listchild.BtnLb3.text = GlobalString.Gift;
        // Shows the refine reminder marker on this row when RemindManager reports one for the
        // card.
        NGUITools.SetActive(listchild.Remind2Obj, RemindManager.instance.CheckPartnerRefineRemind(data, true));
	}

	/// <summary>
	/// WrapContent SetInitChild
	/// </summary>
	public void OnSetFragmentChild(UnityEngine.GameObject obj, int realIndex)
	{
		// Same pattern as OnSetNormalChild: the index is kept on the row object for later
		// renewals, and out-of-range rows are hidden.
		CombineObj listchild = obj.GetComponent<CombineObj>();
        listchild.DataIndex = realIndex;
		if (realIndex < 0 || realIndex >= mFragmentList.Count)
		{
			listchild.SetChildActive(false);
			return ;
		}

		listchild.SetChildActive(true);
		SetFragmentData(listchild, realIndex);
	}
	/// <summary>
	/// Returns early when the item or its fragment data is missing, skipping the count label and
	/// the button callbacks.
	/// </summary>
	private void SetFragmentData(CombineObj listchild, int realIndex)
	{
		 ItemInfo itemdata = mFragmentList[realIndex];
		if (itemdata == null)
			return;
		listchild.mID = itemdata.ID;
		listchild.BtnLb1.text = GlobalString.Text_Recruit;
		listchild.IconLv.text = string.Empty;
        CardDataController.SetItemTextureWithFrame(itemdata.clone().itemData, listchild.Icon, listchild.FrameSp, listchild.Name);
		listchild.mFragmentdata = DataStore.GetFragmentData(itemdata.ID);
		if (listchild.mFragmentdata == null)
			return;
		// The button is enabled only when the player's count of this item reaches CombinationNum;
		// traced, 8 owned of 10 needed gives a disabled button and the text 8/10 in the second
		// colour tag.
		if (DataStore.player.GetItemNum(itemdata.ID) >= listchild.mFragmentdata.CombinationNum)
		{
            Util.enableButton(listchild.BtnObj, true);
			listchild.Num.text = string.Format("[00ff00]{0}/{1}[-]", itemdata.Num,
					listchild.mFragmentdata.CombinationNum);
		}
		else
		{
        	Util.enableButton(listchild.BtnObj, false);
			listchild.Num.text = string.Format("[ff0000]{0}/{1}[-]", itemdata.Num,
					listchild.mFragmentdata.CombinationNum);
		}
		listchild.mBtnAct = DoCombineAct;
		listchild.mHintAct = DoFragmentHintAct;
	}
	/// <summary>
	/// WrapContent SetInitChild
	/// </summary>
	public void OnSetSellChild(UnityEngine.GameObject obj, int realIndex)
	{
		DisassembleChild listchild = obj.GetComponent<DisassembleChild>();
        listchild.DataIndex = realIndex;
		if (realIndex < 0 || realIndex >= mSellList.Count)
		{
            listchild.SetChildActive(false);
			return ;
		}

        listchild.SetChildActive(true);
		SetSellData(listchild, realIndex);
	}

	/// <summary>
	/// The check mark comes from mSellGroup by serial, so a recycled row shows the right state for
	/// whichever card it now holds.
	/// </summary>
	public void SetSellData(DisassembleChild listchild, int realIndex)
	{
		CardInfo data = mSellList[realIndex];
		listchild.Serial = data.Serial;
		CardDataController.SetFrame(eFrameSpKind.card, data.data.Rank, listchild.FrameSp);
        CardDataController.SetCardNameLabel(data, listchild.Name);
        listchild.RankGroup.SetCardRankSp(data.data);
		listchild.IconLv.text = string.Format("+{0}", data.RankValue);
		listchild.Level.text = data.Lv.ToString();
		listchild.State.text = string.Empty;
        listchild.BattlePowerLbl.text = string.Format(GlobalString.Text_BattlePowerValueChange, data.FightingPoint);
		listchild.EffectSprite.gameObject.SetActive(false);
		listchild.Effect.text = string.Empty;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.data.RoleTextureName, listchild.Icon);
		listchild.HintAct = DoHintAct;
		listchild.SetSelect(OnSetSellSelectNum(data.Serial) > 0);
		listchild.SelectAct = SelectAct;
	}

	/// <summary>
	/// Returns true when the row was filled and false when its stored index is outside the current
	/// list, after hiding it.
	/// </summary>
	public bool OnRenewNormalChild(UnityEngine.GameObject obj)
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

	public bool OnRenewFragmentChild(UnityEngine.GameObject obj)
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

	public bool OnRenewSellChild(UnityEngine.GameObject obj)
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
	/// Sell選擇貨bag節點
	/// </summary>
	/// <returns></returns>
	public int OnSetSellSelectNum(int serial)
	{
		// Returns 1 if the serial is chosen for sale, otherwise 0; SetSellData treats any value
		// above 0 as selected.
		if(mSellGroup.Contains(serial))
		{
			return 1;
		}
		return 0;
	}

    /// <summary>
    /// Sell選擇二星以下卡
    /// </summary>
    public void DoSelectRank()
    {
        // Refetches with the current filter and walks every card: rank 2 or below is added, above
        // 2 is removed. Traced, ranks 1, 3, 2 select the first and third cards and deselect the
        // second, while other choices already in the set stay.
        List<CardInfo> allList = repository.GetCardSellList(mCurFilterKind, mCurFilterParamIdx);
        for (int i = 0; i < allList.Count; i++)
        {
            if (allList[i].data.Rank > 2)
            {
                if (mSellGroup.Contains(allList[i].Serial))
                {
                    mSellGroup.Remove(allList[i].Serial);
                }
            }
            else
            {
                if (!mSellGroup.Contains(allList[i].Serial))
                {
                    mSellGroup.Add(allList[i].Serial);
                }
            }
        }

        // An empty selection after the pass shows a no-target message and the error sound instead
        // of the button sound.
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

        // Passing false redraws the visible rows without resetting the scroll, so only the check
        // marks change.
        view.RenewSellListChild(false);
    }
    /// <summary>
    /// Sell OK按鈕
    /// </summary>
    public void DoSellOk()
    {
        // With nothing chosen the request is not sent at all.
        if (mSellGroup.size == 0)
        {
            return;
        }

        rewardlist.Clear();

        // 記錄currentpartner集合
        Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

        // A null reward array only logs and returns, leaving the page and selection as they are.
        repository.SetCardSellServerProxy(mSellGroup.ToArray(), (rewarddata) =>
        {
            if (rewarddata == null)
            {
                UnityEngine.Debug.Log("rewarddata == null");
                return;
            }
            for (int i = 0; i < rewarddata.Length; i++)
            {
                // Rewards with the same ID are summed into one entry; traced, A×2, B×1, A×3
                // becomes A×5, B×1.
                int index = rewardlist.FindIndex(delegate(ItemGroup t)
                {
                    return t.ID == rewarddata[i].ID;
                });
                if (index == -1)
                {
                    rewardlist.Add(rewarddata[i]);
                }
                else
                {
                    rewardlist[index].Num += rewarddata[i].Num;
                }
            }
            GetCardAniPanel.Create(rewardlist, checkCardRewardAniData, () =>
            {
                RewardHintUI.CreateShowData(rewardlist);
            });

            view.SetTabRemind(RemindManager.instance.CheckAllPartnerRefineRemind(true), RemindManager.instance.CheckAllPartnerMaterialRemind());
            // Rebuilding the page refetches all lists; when the current tab is Sell this also
            // clears mSellGroup.
            ShowCurTabPage();
        });
    }

    /// <summary>
    /// 進入排序filter
    /// </summary>
    public void OnSorting()
    {
        // Picking the filter that is already active does nothing; any other choice stores it,
        // updates the button text and rebuilds the current tab.
        BagSortingView.CreateCardFilter((filterKind, paramData) =>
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

    /// <summary>
    /// 伙伴list升級
    /// </summary>
    /// <param name="serial"></param>
    private void DoLvUpAct(int serial)
    {
        // Plays the error sound and stays put if the card is not found or CheckCardLvUp fails;
        // only then is the screen hidden and the level-up view opened.
        CardInfo data = DataStore.player.GetCardInfo(serial);
        if (data == null)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        if (!CardDataController.CheckCardLvUp(data, true))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        App.playSound(AudioBox.instance.Btn03Sound);
        view.SetUIActive(false);
        CardLvUp.CreateShowData(serial);
    }

    /// <summary>
    /// 伙伴list突破
    /// </summary>
    /// <param name="serial"></param>
    private void DoBreak(int serial)
    {
        // The screen is hidden before opening the next view; unlike DoHintAct, no callback here
        // shows it again.
        view.SetUIActive(false);
        CardRefineView.CreateShowData(serial);
    }

    /// <summary>
    /// 伙伴list送禮物
    /// </summary>
    /// <param name="serial"></param>
    private void DoGiftAct(int serial)
    {
        view.SetUIActive(false);
        GiftList.CreateShowData(serial);
    }
    /// <summary>
    /// 伙伴listshow卡片提示
    /// </summary>
    /// <param name="serial"></param>
    private void DoHintAct(int serial)
    {
        view.SetUIActive(false);
        // The screen returns only when the hint's close callback runs.
        CardDataController.ShowCardHint(serial, () =>
        {
            view.SetUIActive(true);
        });
    }
    /// <summary>
    /// fragment合成
    /// </summary>
    /// <param name="data"></param>
    private void DoCombineAct(int id, FragmentData data)
    {
        // Plays the button sound, then asks the server to combine; results other than SUCCEEDED do
        // nothing further.
        App.playSound(AudioBox.instance.Btn03Sound);

        // 記錄currentpartner集合
        Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

        // 向server請求合成
        ServerProxy.cardCombine(id, (result) =>
        {
            if (result == Result.SUCCEEDED)
            {
                List<ItemGroup> rewardgroup = new List<ItemGroup>();
                ItemGroup group = new ItemGroup();
                // The reward ID defaults to the combined card's ID and is replaced by the first
                // item table entry whose function adds a role and whose first value equals that
                // card ID.
                group.ID = data.CombinationID;
                foreach (KeyValuePair<int, ItemInfoTabData> itemInfo in DataStore.itemInfoTab)
                {
                    if (itemInfo.Value.Function == (int)ItemEffectType.IET_ADD_ROLE && itemInfo.Value.Values.Length > 0 && itemInfo.Value.Values [0] ==  data.CombinationID) {
                        group.ID = itemInfo.Key;
                        break;
                    }
                }
                group.Num = 1;
                rewardgroup.Add(group);
                CardData cardData = DataStore.GetCardData(data.CombinationID);
                // Animations are chained: the combine effect first, then the new-card panel
                // comparing against the earlier card book copy, then the reward hint.
                EquipmentCommonAni.CreateShowData(cardData.Rank, ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, GlobalString.Text_SuccessCombine, () =>
                {
                    GetCardAniPanel.Create(rewardgroup, checkCardRewardAniData, () =>
                    {
                        RewardHintUI.CreateShowData(rewardgroup);
                    });
                }, EquipmentCommonAni.EffectKind.Combine);
                view.SetTabRemind(RemindManager.instance.CheckAllPartnerRefineRemind(true), RemindManager.instance.CheckAllPartnerMaterialRemind());
                ShowCurTabPage();
            }
        });
    }

    private void DoFragmentHintAct(FragmentData data)
    {
        // Shows the hint for the card that this fragment combines into.
        CardDataController.ShowCardHintByID(data.CombinationID, 0, 1, null, false);
    }

	/// <summary>
	/// Sell選擇callback
	/// </summary>
	/// <param name="serial"></param>
	/// <param name="isSelect"></param>
	public void SelectAct(int serial, bool isSelect)
	{
		// Adding a serial already chosen or removing one not chosen changes nothing, and the total
		// shown is always recounted from the set.
		if (isSelect)
		{
			if(!mSellGroup.Contains(serial))
			{
				mSellGroup.Add (serial);
			}
		}
		else
		{
			if(mSellGroup.Contains (serial))
			{
				mSellGroup.Remove(serial);
			}
		}
        view.SetSelectNumInfo(string.Format(GlobalString.TotalSelect, mSellGroup.size), string.Empty);
	}

    public void OnNumInfoChange()
    {
        // Shows owned cards over the maximum, for example 45/100.
        view.SetPageNumInfo(string.Format("{0}/{1}", DataStore.player.Cards.Count, DataStore.GetCardMaxNum()));
    }
}
