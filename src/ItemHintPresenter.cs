/*
 * Drives the item hint screen. Init waits for the background texture to load, then fills the view
 * with equipment or props data on the next frame and shows the current tab. ChangeTab switches
 * tabs. The friendship card list and the source list are each built only the first time their tab
 * is shown, and flags keep them from being built again. The view calls OnSetFriendshipData once
 * per friendship row, and each slot's click opens that card's detail. Source entries come from the
 * item's Resource value, and their buttons close this hint before opening another screen.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ItemHintPresenter
{
    #region 參考

    private ItemHintView            view;
    private IItemHintRepository     repository;

    #endregion

    #region 變數

    /// <summary>
    /// Holds the enum's default value until ChangeTab runs, so Init shows whichever tab that
    /// default names.
    /// </summary>
    private ItemHintTabKind mTabKind;
    private ItemInfo        info;
    /// <summary>
    /// Stays null until the friendship tab is first built, and also when the repository finds no
    /// resolvable cards.
    /// </summary>
    private BetterList<sEqFriendshipData> mEqFriendshipData;
    private string IntroStr = string.Empty;
    /// <summary>
    /// An empty value means the friendship tab shows the card list; any text makes that tab show
    /// this text instead.
    /// </summary>
    private string FriendStr = string.Empty;
    /// <summary>
    /// Each flag is set before its list is built, so an empty or failed build is not retried on
    /// later tab switches.
    /// </summary>
    private bool IsCreateFriendshipChild = false;
    private bool IsCreateSourceChild = false;

    #endregion

    /// <summary>
    /// Uses the default repository; the second constructor lets another IItemHintRepository be
    /// supplied.
    /// </summary>
    public ItemHintPresenter(ItemHintView view, ItemInfo info)
        : this(view, info, new ItemHintRepository()) { }

    public ItemHintPresenter(ItemHintView view, ItemInfo info, IItemHintRepository repository)
    {
        this.view       = view;
        this.repository = repository;
        this.info = info;
    }

    #region 初始設定

    /// <summary>
    /// 初始設定
    /// </summary>
    /// <returns></returns>
    public IEnumerator Init()
    {
        // The coroutine yields once per frame until the load callback sets backgroundLoaded, and
        // the loading icon stays up during that wait.
        LoadingTransition.ShowLoadingIcon(true);

        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", (Texture2D texture) => backgroundLoaded = true);
        while (!backgroundLoaded)
        {
            yield return null;
        }

        App.runAtNextFrame(() =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            view.ChangeBackground("UI_bg_items");

            // Only category 1 items that have equipment data with a Kind other than 4 get the
            // equipment panel and an equipment kind name; every other item hides that panel and
            // uses the props category name.
            if (info.itemData.Category == 1 && null != info.equipmentData && info.equipmentData.Kind != 4)
            {
                view.SetEquipmentData(info);
                view.SetCategory(CardDataController.GetEquipKindName(info.equipmentData.Kind));
            }
            else
            {
                view.SetEquipmentGroupActive(false);
                view.SetCategory(CardDataController.GetPropsCategoryStr(info.itemData.Category));
            }
            // This must run before ShowTabData, because the tab reads IntroStr and FriendStr.
            SetDataStr();
            view.SetBaseData(info);

            ShowTabData();
        });
    }

    /// <summary>
    /// TAB切換
    /// </summary>
    /// <param name="tabKind"></param>
    public void ChangeTab(ItemHintTabKind tabKind)
    {
        mTabKind = tabKind;
        ShowTabData();
    }

    /// <summary>
    /// 設定共用字串
    /// </summary>
    private void SetDataStr()
    {
        // When there is no item data, both strings stay empty.
        if (info.itemData == null || info.itemData == ItemData.Null) return;
        IntroStr = info.itemData.Explain;

        if (info.itemData.Category == 1)
        {
            // Equipment with no friend group gets the no-info text, which routes the friendship
            // tab to the text panel; other categories leave FriendStr empty.
            if (info.equipmentData == null || info.equipmentData.FriendGroupId == 0)
                FriendStr = GlobalString.Text_NoFriendshipInfo;
        }
    }
    #endregion

    #region 緣分
    /// <summary>
    /// 設定緣分的卡片資訊
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="idx"></param>
    public void OnSetFriendshipData(GameObject obj, int idx)
    {
        // The view calls this before the friendship data exists, so it returns until
        // SetFriendshipData has filled the list.
        if (null == mEqFriendshipData)
            return;

        EqFriendshipObj friendshipObj = obj.GetComponent<EqFriendshipObj>();
        EqFriendshipSubChild[] subChild = friendshipObj.SubChild;
        // Rows are laid out flat, so a slot's list index is rowLength * idx + i. With 5 slots, row
        // 2 covers indices 10 to 14; if there are 12 cards, slots 10 and 11 are shown and 12 to 14
        // are hidden.
        int tempIdx = subChild.Length * idx;

        for(int i = 0; i < subChild.Length; i++)
        {
            int tempIdx2 = tempIdx + i;

            // The index is stored on the slot so its click handler receives the flat list index
            // rather than the slot position.
            subChild[i].Index = tempIdx2;
            if (subChild[i].Index < mEqFriendshipData.size)
            {
                subChild[i].gameObject.SetActive(true);
                ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, 
                    mEqFriendshipData[tempIdx2].CardData.RoleTextureName, subChild[i].IconTexture);
                CardDataController.SetFrame(eFrameSpKind.card, mEqFriendshipData[tempIdx2].CardData.Rank, subChild[i].FrameSp);
                // The state label is visible only for cards the player owns.
                subChild[i].StateLbl.gameObject.SetActive(mEqFriendshipData[tempIdx2].isOwn);
                subChild[i].OnIconClickAct = SetEqFriendshipCardHint;
            }
            else
            {
                subChild[i].gameObject.SetActive(false);
                // Clearing the callback stops a hidden slot in a reused row from still opening a
                // card.
                subChild[i].OnIconClickAct = null;
            }
        }
    }

    /// <summary>
    /// 設定緣分卡片所設定的卡片彈跳視窗
    /// </summary>
    /// <param name="idx">Idx.</param>
    private void SetEqFriendshipCardHint(int idx)
    {
        // This guards against an index from a slot that was outside the list size.
        if (idx < mEqFriendshipData.size)
        {
            CardDetailHint.CreateShowDataByID(mEqFriendshipData[idx].CardData.ID);
        }
    }

    #endregion

    #region 設定來源資料

    /// <summary>
    /// 設定緣分資訊
    /// </summary>
    private void SetFriendshipData()
    {
        if (IsCreateFriendshipChild)
            return;


        // The flag is set before the fetch, so a group with no cards is looked up only once.
        IsCreateFriendshipChild = true;

        mEqFriendshipData = repository.GetEqFriendshipInfo(info.equipmentData.FriendGroupId);

        if (null == mEqFriendshipData || mEqFriendshipData.size == 0)
        {
            return;
        }

        // The row count is the card count divided by five, rounded up: 12 cards give 12 / 5 = 2,
        // and the remainder of 2 adds one more row, making 3.
        int colNum = mEqFriendshipData.size / 5;

        if (mEqFriendshipData.size % 5 > 0)
            colNum++;

        view.CreateFriendshipChild(colNum);
    }

    /// <summary>
    /// 設定來源資料
    /// </summary>
    private void SetSourceData()
    {
        if (IsCreateSourceChild)
            return;

        IsCreateSourceChild = true;
        // For ItemData.Null the flag is already set, so the source list is never created for this
        // item.
        if (info.itemData == ItemData.Null) return;

        view.ResetResourceGroupScrollView();
        BetterList<sItemHintData> sourceData = new BetterList<sItemHintData>();
        // Resource 0 shows a no-source line, 1 lists stages (or the no-source line when there are
        // no stage numbers), 2 adds an activity link, 3 an equipment store link, and 4 the item's
        // own text. Any other value produces an empty list.
        switch (info.itemData.Resource)
        {
            case 0:
                sourceData.Add(SetNoFragmentInfo());
                break;
            case 1:
                if (info.itemData.FragmentStageNo == null)
                    sourceData.Add(SetNoFragmentInfo());
                else
                    sourceData = SetStageInfo();
                break;
            case 2:
                sourceData.Add(SetActivityInfo());
                break;
            case 3:
                sourceData.Add(SetEquipmentStoreInfo());
                break;
            case 4:
                sourceData.Add(SetFreeTextInfo());
                break;
        }
        view.CreateSourceChild(sourceData);
    }

    #endregion

    #region 處理來源資訊
    /// <summary>
    /// The entry has the no-source text and its button is hidden.
    /// </summary>
    private sItemHintData SetNoFragmentInfo()
    {
        sItemHintData tempData = new sItemHintData();
        tempData.BtnActive = false;
        tempData.NameStr = GlobalString.NoFragmentSource;
        return tempData;
    }

    private sItemHintData SetActivityInfo()
    {
        return new sItemHintData()
        {
            NameStr = GlobalString.FragmentSourceActivity,
            Act = () =>
            {
                // The hint is destroyed before the main page is switched to activities.
                view.DestroyUI();
				MainUI.ChangePage(MainFuncKind.Activity);
			}
        };
    }

    /// <summary>
    /// Builds one entry per usable stage number. Numbers that are zero or below, or that have no
    /// stage or tag data, are skipped.
    /// </summary>
    private BetterList<sItemHintData> SetStageInfo()
    {
        BetterList<sItemHintData> tempDataList = new BetterList<sItemHintData>();
        int[] fragmentStageNo = info.itemData.FragmentStageNo;
        for (int i = 0; i < fragmentStageNo.Length; i++)
        {
            sItemHintData tempData = new sItemHintData();

            //規格外資料略過
            if (fragmentStageNo[i] <= 0)
                continue;

            string nameStr = string.Empty;

            QuestStageData stage = DataStore.GetQuestStageData(fragmentStageNo[i]);
            if (null == stage)
                continue;


            QuestStageTag stageTag = DataStore.GetQuestStageTag(stage.TagID);
            if (null == stageTag)
                continue;

            // The display name is the tag name and the stage name joined by a space.
            nameStr = string.Format("{0} {1}", stageTag.Name, stage.Name);

            // Every case requires the player's level to be at least the tag's StageLevel. A Kind
            // not listed here keeps the sItemHintData defaults, which is an enabled button with an
            // empty name and no action.
            switch (stageTag.Kind)
            {
                case QuestPageType.Activity:
                    ActivityStageTagData activityStageTag = DataStore.GetActivityStageTagData(stage.TagID);
                    if (repository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && null != activityStageTag &&
                        DataStore.IsActivityStageOpen(activityStageTag))
                    {
                        SetStageEnableChild(tempData, nameStr, () => { ShowStageDetailUI(stage.ID); });
                    }
                    else
                    {
                        SetStageDisableChild(tempData, nameStr);
                    }

                    break;
                case QuestPageType.Explore:
                    long remainCount = 0;
                    // When the player has no entry for this stage, remainCount stays 0 before the
                    // open check.
                    DataStore.player.Explore.Stage.TryGetValue(stage.ID, out remainCount);
                    if (repository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && DataStore.player.CheckExploreStageOpen(remainCount))
                    {
                        SetStageEnableChild(tempData, nameStr, () => ShowStageDetailUI(stage.ID));
                    }
                    else
                    {
                        SetStageDisableChild(tempData, nameStr);
                    }

                    break;
                case QuestPageType.Special:
                    PlayerSpecialStageData specialData = DataStore.player.SpecialStage.Find(t => t.stage == stage.TagID);
                    // A special stage is enterable only when the player has a record for its tag
                    // and its SortIndex is at most curr + 1. For example, curr = 3 allows
                    // SortIndex up to 4.
                    if (repository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && null != specialData && stage.SortIndex <= specialData.curr + 1)
                    {
                        SetStageEnableChild(tempData, nameStr, () => ShowStageDetailUI(stage.ID));
                    }
                    else
                    {
                        SetStageDisableChild(tempData, nameStr);
                    }
                    break;
                case QuestPageType.Story:
                    // A story stage relies on the repository's cached progress check using its tag
                    // and sort index.
                    if (repository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && repository.CheckCanEnterStage(stage.TagID, stage.SortIndex))
                    {
                        SetStageEnableChild(tempData, nameStr, () => ShowStageDetailUI(stage.ID));
                    }
                    else
                    {
                        SetStageDisableChild(tempData, nameStr);
                    }

                    break;
            }

            tempDataList.Add(tempData);
        }

        return tempDataList;
    }

    private void ShowStageDetailUI(int stageID)
    {
        // The detail view is created first, then this hint is destroyed.
        QuestStageDetailView.Create(stageID);
        view.DestroyUI();
    }

    private void SetStageEnableChild(sItemHintData data, string name, System.Action act)
    {
        data.BtnActive = true;
        data.NameStr = name;
        data.BtnEnable = true;
        data.Act = act;
    }

    private void SetStageDisableChild(sItemHintData data, string name)
    {
        data.BtnActive = true;
        // Locked stages keep a visible but disabled button, and their name is wrapped in NGUI
        // color markup so it shows in red.
        data.NameStr = string.Format("[ff0000]{0}[-]", name);
        data.BtnEnable = false;
    }

    private sItemHintData SetEquipmentStoreInfo()
    {
        return new sItemHintData()
        {
            NameStr = GlobalString.FragmentSourceEquipmentStore,
            Act = () =>
            {
                view.DestroyUI();
                // The hint closes, and the vendor view is created only if no instance already
                // exists.
                if (null == EquipVendorView.mInstance)
                {
                    EquipVendorView.Create();
                }
            }
        };
    }

    private sItemHintData SetFreeTextInfo()
    {
        sItemHintData result = new sItemHintData();
        // Shows the item's ResourceText with the button hidden.
        result.NameStr = info.itemData.ResourceText;
        result.BtnActive = false;

        return result;
    }
    #endregion

    #region 顯示TAB實際資料

    /// <summary>
    /// 顯示TAB實際資料
    /// </summary>
    private void ShowTabData()
    {
        // Each branch activates its group, resets that scroll view, and marks one of the three tab
        // labels before filling the content.
        switch (mTabKind)
        {
            case ItemHintTabKind.Intro:
                view.SetIntroGroupActive(true);
                view.ResetTextGroupScrollView();
                view.SetTabLbl(true, false, false);
                view.SetTextGroupLbl(IntroStr);
                break;
            case ItemHintTabKind.Friendship:
                // Empty FriendStr means the item has a friend group, so the card list is shown;
                // otherwise the no-info text is shown in the text panel.
                if (string.IsNullOrEmpty(FriendStr))
                {
                    view.SetFriendshipGroupActive(true);
                    view.ResetFriendshipGroupScrollView();
                    view.SetTabLbl(false, true, false);
                    SetFriendshipData();
                }
                else
                {
                    view.SetIntroGroupActive(true);
                    view.ResetTextGroupScrollView();
                    view.SetTabLbl(false, true, false);
                    view.SetTextGroupLbl(FriendStr);
                }
                break;
            case ItemHintTabKind.FragmentStage:
                view.SetSourceGroupActive(true);
                view.ResetResourceGroupScrollView();
                view.SetTabLbl(false, false, true);
                // The scroll view is reset on every visit, but SetSourceData builds the entries
                // only on the first visit.
                SetSourceData();
                break;
        }
    }
    #endregion
}
