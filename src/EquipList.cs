/*
 * Runs a single-instance equipment picker for one card slot. CreateShowData loads the prefab under
 * "UI Root" the first time, or re-shows the existing instance, and stores the card serial and slot
 * index. Start builds the view, whose preload waits for the background and then runs ShowList on
 * the next frame. RenewPage rebuilds mEquipmentList from the player's items, filtered by slot kind
 * and CheckEquipShow, and shows the equipped item in a separate self row when the slot is filled.
 * A pool of List_NUM rows is recycled by UIWrapContent, and each row's DataIndex points into
 * mEquipmentList. Row buttons lead to level-up, refine and put-on, and a successful put-on closes
 * the view.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipList : MonoBehaviour
{
    //預設顯示清單個數
    private const int MAX_LIST_CHILD_NUM = 6;
    //自己牌的時候的清單個數
    private const int MAX_EQUIP_LIST_CHILD_NUM = 5;

    //整體底圖
    public UISprite SpBg;
    //底圖
    public UITexture BgTexture;
    
    //清單拖曳界面
    public UIScrollView ScrollViewObj;
    //清單複用物件
    public UIWrapContent WrapContentComp;
    //清單物件物件
    public GameObject ListChildObj;
    //自己牌的物件
    private EquipCardListChild SelfEquipObj;
    
    //先放著的界面Panel層做裁切
    public UIPanel mEquipListPanel;

    #region 視窗設置
    //預設清單剪裁尺寸區域
    private readonly Vector4 ORI_EQUIP_RANGE = new Vector4(0.0f, -26.6f, 617f, 708.3f);
    //預設物品選擇尺寸區域
    private readonly Vector4 EQUIP_RANGE = new Vector4(0.0f, -96.1f, 617f, 560f);
    //預設底圖區域長度
    private readonly int ORI_BG_Length = 717;
    //預設有牌物品選擇底圖區域長度
    private readonly int BG_Length = 570;
    //顯示物品個數預設數值
    private int List_NUM = MAX_LIST_CHILD_NUM;
    //顯示自己牌預設位置
    private Vector3 SelfEquipmentPos = new Vector3(0f, 241.1104f, 0f);
    #endregion

    //套裝屬技能資料清單
    private List<ItemInfo> mEquipmentList = new List<ItemInfo>();
    //部件下清單物件們
    private List<GameObject> mChildGroup = new List<GameObject>();
    //欲穿裝部位index
    private int mPartIdx = -1;
    //穿戴主牌serial
    private int mCardSerial = -1;

    //靜態物件
    private static EquipList equiplist;

    /// <summary>
    /// Created in Start; ChildExitAct and a successful put-on close the picker through it.
    /// </summary>
    private IView view;
    /// <summary>
    /// May be absent on the prefab, so every use is guarded by a truth check.
    /// </summary>
    private NewbieObject _newbieObject;
    
    /// <summary>
    /// The wrap callback receives non-positive real indices once minIndex is set to 1 minus the
    /// count, and Math.Abs turns them into list positions. For example, realIndex -3 fills the row
    /// with mEquipmentList[3].
    /// </summary>
    void Awake()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        //設置清單複用物件
        WrapContentComp.onInitializeItem = delegate(GameObject obj, int wrapIndex, int realIndex)
        {
            //取絕對值
            realIndex = Math.Abs(realIndex);
            //設置單個
            SetChildData(obj, realIndex);
        };
    }

    // Use this for initialization
    void Start()
    {
        this.view = new View(
            this.gameObject, 
            GlobalString.SelectEquipment, 
            null, 
            this.preload());

        // 掛上 OnShow event
        this.view.OnShow += this.OnShow;
    }

    /// <summary>
    /// Clearing the static reference makes the next CreateShowData load and build a fresh instance
    /// instead of reusing a destroyed one.
    /// </summary>
    void OnDestroy()
    {
        equiplist = null;
    }

    /// <summary>
    /// Polls once per frame until the background load callback sets the flag. It then defers
    /// ShowList by one more frame, so the rows are built only after the background is in place.
    /// </summary>
    System.Collections.IEnumerator preload()
    {
        bool backgroundLoaded = false;
        // 載入背景圖
        AssetLoader.loadUiBackground("UI_bg_items", x =>
        {
            this.BgTexture.mainTexture = x;
            backgroundLoaded = true;
        });

        while (false == backgroundLoaded)
        {
            yield return null;
        }

        App.runAtNextFrame(ShowList);
    }

    /// <summary>
    /// Runs on each show, so a reopened picker reflects the current slot and items. RenewPage comes
    /// first because ResetPosition and RenewAllChild depend on the row count and list it sets.
    /// </summary>
    private void OnShow()
    {
        if (this.gameObject)
        {
            this.gameObject.SetActive(true);
        }

        RenewPage();

        ScrollViewObj.ResetPosition();

        RenewAllChild();
    }

    /// <summary>
    /// 設置物件要顯示的資訊
    /// </summary>
    /// <param name="info">Info.</param>
    /// <param name="partIdx">Part index.</param>
    /// <param name="baseIDgroup">Base I dgroup.</param>
    private void SetListData(CardInfo info, int partIdx, ItemInfo[] baseIDgroup)
    {
        // Every slot from RingOne upward filters by the shared Ring kind, while CheckEquipShow
        // still receives the real partIdx to tell those slots apart.
        int eIdx = partIdx;
        if (eIdx >= (int)DataCenterController.EquipSlot.RingOne)
            eIdx = (int)DataCenterController.EquipSlot.Ring;

        mEquipmentList.Clear();

        //清單資料暫置處
        List<ItemInfo> cList = new List<ItemInfo>();

        // With no items the method returns right after the clear, leaving minIndex at whatever the
        // previous call set.
        if(DataStore.player.Items.Count <= 0)
            return;
        
        foreach (KeyValuePair<int, ItemInfo> data in DataStore.player.Items)
        {
            //不是裝備則不列入
            if (data.Value.itemData == null || data.Value.itemData.Category != (int)ItemType.Equipment)
                continue;
            //資料為空
            if (data.Value.equipmentData == null)
            {
                // Equipment without equipmentData is logged and skipped, because the slot test
                // below reads Kind from it.
                Util.Log("EquipmentData ID = {0} is null", data.Value.ID);
                continue;
            }
            //符合槽位且有符合裝備條件
            if (data.Value.equipmentData.Kind == eIdx && CheckEquipShow(partIdx, baseIDgroup, data.Value))
            {
                //加入清單
                cList.Add(data.Value.clone());
            }
        }

        // The order is: items held by any card, then items that pass this card's friendship check,
        // then SortCardEquipList. An item with Holder 0 falls behind any item with a positive
        // Holder.
        cList.Sort(delegate(ItemInfo a, ItemInfo b)
        {
            if (a.SubData.Holder > 0 && b.SubData.Holder == 0)
                return -1;
            if (a.SubData.Holder == 0 && b.SubData.Holder > 0)
                return 1;
            if (info.CheckEquipFrendship(a) && !info.CheckEquipFrendship(b))
                return -1;
            if (!info.CheckEquipFrendship(a) && info.CheckEquipFrendship(b))
                return 1;
            return SortCardEquipList(a, b);
        });

        //事先暫置的清單做真正顯示的清單設置
        mEquipmentList = cList;
        //清單數量不夠設置複用物件最小索引
        if (mEquipmentList.Count < List_NUM)
        {
            // Example: 3 items with List_NUM 6 gives minIndex -5, so all six rows keep valid
            // indices, and SetDetailInfo hides rows 3 to 5.
            WrapContentComp.minIndex = 1-List_NUM;

        }
        else
        {
            // Example: 9 items gives minIndex -8, so real indices run from -8 to 0 and map to
            // positions 8 down to 0.
            WrapContentComp.minIndex = 1-mEquipmentList.Count;
        }
    }

    /// <summary>
    /// Sorts higher BaseRank first, then higher LimitRank, RankValue and Level, and finally lower
    /// ID first. For example, two items equal except IDs 12 and 7 put 7 ahead. A missing
    /// equipmentData on either side makes them equal.
    /// </summary>
    private int SortCardEquipList(ItemInfo a, ItemInfo b)
    {
        if (a.equipmentData == null || b.equipmentData == null)
            return 0;
        if (a.equipmentData.BaseRank > b.equipmentData.BaseRank)
            return -1;
        if (a.equipmentData.BaseRank < b.equipmentData.BaseRank)
            return 1;
        if (a.equipmentData.LimitRank > b.equipmentData.LimitRank)
            return -1;
        if (a.equipmentData.LimitRank < b.equipmentData.LimitRank)
            return 1;
        if (a.SubData.RankValue > b.SubData.RankValue)
            return -1;
        if (a.SubData.RankValue < b.SubData.RankValue)
            return 1;
        if (a.SubData.Level > b.SubData.Level)
            return -1;
        if (a.SubData.Level < b.SubData.Level)
            return 1;
        if(a.ID > b.ID)
            return 1;
        if(a.ID < b.ID)
            return -1;
        return 0;
    }



    //檢查是否符合套裝條件
    //條件1 ID不能是同一個
    //條件2 稱號不能是同一個
    //條件3 同一項裝備不能著裝在兩個地方
    private bool CheckEquipShow(int partIdx, ItemInfo[] cur, ItemInfo target)
    {
        // cur is the array built by IsChangeEquipment, and its null entries are skipped. A false
        // result keeps the target out of the list.
        if (cur == null || target == null)
            return false;
        
        for (int i = 0; i < cur.Length; i++)
        {
            if (cur[i] == null)
                continue;
            //稱號條件
            if (target.equipmentData.Kind == (int)DataCenterController.EquipSlot.Title)
            {
                // A title sharing a RankUpBaseID with an equipped title is hidden when that title
                // sits in another title slot. In the slot being changed, only the very item
                // already worn there by the same holder is hidden. For example, when changing slot
                // Title+1, a match in cur[0] hides the target, and a match in cur[1] hides it only
                // if it is cur[1] itself.
                if (cur[i].equipmentData.RankUpBaseID == target.equipmentData.RankUpBaseID)
                {
                    //如果目標是自己則不顯示(自己已裝著在該部位不然就不顯示)
                    if (partIdx == i + (int)DataCenterController.EquipSlot.Title)
                    {
                        if (cur[i].ID == target.ID &&
                            cur[i].SubData.Holder != 0 &&
                            cur[i].SubData.Holder == target.SubData.Holder)
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            //同一裝備且在其他處著裝
            else if (cur[i].ID == target.ID &&
                     cur[i].SubData.Holder != 0 &&
                     cur[i].SubData.Holder == target.SubData.Holder)
                return false;
        }
        // Reached when no entry rules the target out, including when every entry of cur is null.
        return true;
    }



    //搜尋或創造界面EquipList
    public static void CreateShowData(int cardSerial, int partIdx)
    {
        // The first call loads the prefab, attaches it under "UI Root" and creates the self row.
        // Later calls just re-activate the existing instance. Each load failure logs and returns
        // before the serial and slot are stored.
        if(equiplist == null)
        {
            //使用的Resources load才能讀到UI圖片
            GameObject uiroot = GameObject.Find("UI Root");
            GameObject tempobj = Resources.Load("UI/Equip/EquipList") as GameObject;
            if (tempobj == null)
            {
                Util.LogError("could not load equip list prefab");
                return;
            }
            GameObject obj = NGUITools.AddChild(uiroot, tempobj);
            if(obj == null)
            {
                Util.LogError("could not instantiate equip list view");
                return;
            }
            equiplist = obj.GetComponent<EquipList>();
            if (equiplist == null)
            {
                Util.LogError("could not get equip list view from object");
                return;
            }
            equiplist.CreateSelfEquipObj();
        }
        else
            SetUIActive(true);
        // Stored on both paths; RenewPage, CreateListObj and PutOnEquip read these values.
        equiplist.mCardSerial = cardSerial;
        equiplist.mPartIdx = partIdx;
    }

    /// <summary>
    /// Builds the row for the currently equipped item from the same prefab as the list rows. It is
    /// attached straight to the picker at SelfEquipmentPos rather than under the wrap content, so
    /// it is never recycled.
    /// </summary>
    private void CreateSelfEquipObj()
    {
        GameObject obj = NGUITools.AddChild(gameObject, ListChildObj);
        if (obj == null)
        {
            Util.LogError("could not add self equipment object");
            return;
        }
        obj.name = "SelfEquipment";
        obj.transform.localPosition = SelfEquipmentPos;
        SelfEquipObj = obj.GetComponent<EquipCardListChild>();
        
        if( _newbieObject ) {
            // Guide slot 0 points at the self row's level-up button.
            _newbieObject.SetObj(0, SelfEquipObj.Btn1);
        }

        if (SelfEquipObj == null)
        {
            Util.LogError("could not get self equipment component");
        }
    }

    //設置界面是否啟用
    public static void SetUIActive(bool isShow)
    {
        // Does nothing when no picker exists.
        if( equiplist == null || equiplist.gameObject == null )
            return;
        
        equiplist.gameObject.SetActive(isShow);
    }

    //清單物件刪除後更新
    public static void DelChildObj(int serial)
    {
        // Rebuilds mEquipmentList and refreshes every pooled row in place. A successful refine
        // calls this so the consumed material leaves the list.
        if(equiplist == null)
        {
            return;
        }
        equiplist.RenewPage();
        equiplist.RenewAllChild();
    }

    //顯示清單
    public void ShowList()
    {
        // RenewPage must run before CreateListObj, because it sets List_NUM, which fixes how many
        // rows are built, and minIndex.
        RenewPage();
        ScrollViewObj.ResetPosition();

        CreateListObj();
        ScrollViewObj.ResetPosition();

        WrapContentComp.SortAlphabetically();
        // minIndex equals 1 - List_NUM whenever the count is at most List_NUM, e.g. 5 items with
        // List_NUM 5 gives -4. In that case every entry has its own row, and wrapping is turned
        // off.
        if (WrapContentComp.minIndex == 1-List_NUM)
        {
            WrapContentComp.enabled = false;
        }
        else
        {
            WrapContentComp.enabled = true;
        }

        // The newbie guide check waits a frame so the rows built above exist first.
        App.runAtNextFrame(
            () => 
            { 
                NewbieView.RunAndCheckNewbie( NewbieUIKind.EquipmentList, this._newbieObject, false, false );
            }
        );
    }

    ///<summary>
    /// 重新設置介面上的物件
    /// 物件大小,清單個數,物件啟用關閉
    ///</summary>
    private void RenewPage()
    {
        // Without a matching card the method returns before any layout change, leaving the
        // previous list and sizes.
        CardInfo info = DataStore.player.GetCardInfo(mCardSerial);
        ItemInfo[] baseIDgroup;
        
        if(info == null)
            return;

        ItemInfo data;
        // A filled slot shows the self row and uses the shorter clip region and background with
        // five rows. An empty slot hides the self row and uses the taller layout with six rows.
        if (IsChangeEquipment(mPartIdx, out baseIDgroup, out data))
        {
            List_NUM = MAX_EQUIP_LIST_CHILD_NUM;
            SetListData(info, mPartIdx, baseIDgroup);
            SelfEquipObj.gameObject.SetActive(true);
            SetSelfEquipData(data);
            
            mEquipListPanel.baseClipRegion = EQUIP_RANGE;
            SpBg.height = BG_Length;
        }
        else
        {
            List_NUM = MAX_LIST_CHILD_NUM;
            SetListData(info, mPartIdx, baseIDgroup);
            SelfEquipObj.gameObject.SetActive(false);
            
            mEquipListPanel.baseClipRegion = ORI_EQUIP_RANGE;
            SpBg.height = ORI_BG_Length;
        }
        
        //如果清單個數數量不夠則不能拖曳
        if (mEquipmentList.Count < List_NUM)
        {
            // Dragging is disabled when the entries fit the rows; this branch only sets the flag
            // to true.
            ScrollViewObj.disableDragIfFits = true;
        }
    }

    //更新所有物件資訊(通常是觸發刪除或精練→後更新資料用)
    private void RenewAllChild()
    {
        // Reuses each row's stored DataIndex, so rows keep their place while their content reloads
        // from the rebuilt list.
        for (int i = 0; i < mChildGroup.Count; i++)
        {
            EquipCardListChild comp = mChildGroup[i].GetComponent<EquipCardListChild>();
            SetDetailInfo(comp, comp.DataIndex);
        }
    }
    
    //處理是否更換裝備
    private bool IsChangeEquipment(int partIdx, out ItemInfo[] baseIDAy, out ItemInfo selfinfo)
    {
        // Returns true when the card has an item in partIdx whose ID is not negative, and passes
        // that item out as selfinfo. baseIDAy always has three entries and feeds CheckEquipShow.
        CardInfo info = DataStore.player.GetCardInfo(mCardSerial);

        //該部位若沒裝備則返回false

        baseIDAy = new ItemInfo[3];
        for (int i = 0; i < baseIDAy.Length; i++)
        {
            baseIDAy[i]=null;
        }
        if (info == null)
        {
            selfinfo = null;
            return false;
        }

        selfinfo = info.GetEquipItem(partIdx);
        bool change = false;
        if (selfinfo == null || selfinfo.ID < 0)
            change = false;
        else
            change = true;

        //進來的部位是戒指則回傳自己部位戒指(不只一個)
        if (partIdx >= (int)DataCenterController.EquipSlot.Title)
        {
            //遞迴存ItemInfo
            for (int i = 0; i < (int)DataCenterController.EquipSlot.Title; i++)
            {
                // For slots at or past Title, entry i holds the item in slot Title+i, skipping
                // empty slots and ID 0. For example, items in Title and Title+2 fill entries 0 and
                // 2.
                ItemInfo temp = info.GetEquipItem(i + (int)DataCenterController.EquipSlot.Title);
                if (temp == null || temp.ID == 0)
                    continue;
                else
                    baseIDAy[i] = temp;
            }
        }
        else if (selfinfo != null)
        {
            // For other slots, entry 0 holds the current item so CheckEquipShow can exclude it.
            baseIDAy[0] = selfinfo;
        }
        return change;
    }

    //設置自己的牌組
    private void SetSelfEquipData(ItemInfo data)
    {
        // Title items get only the refine button. Others get level-up and refine, and button 3's
        // put-on callback is set while the button itself stays hidden.
        SelfEquipObj.Serial = data.Serial;
        SetEquipCardListChildData(SelfEquipObj, data);
        SelfEquipObj.mHintAct = HintAct;
        if (data.equipmentData.Kind == (int)DataCenterController.EquipSlot.Title)
        {
            SelfEquipObj.SetBtnActive(false, true);
            SelfEquipObj.mBtn2Act = RefineAct;
            SelfEquipObj.BtnLb2.text = GlobalString.EquipmentRefine;
        }
        else
        {
            SelfEquipObj.SetBtnActive(true, true);
            SelfEquipObj.mBtn1Act = LvUpAct;
            SelfEquipObj.mBtn2Act = RefineAct;
            SelfEquipObj.mBtn3Act = PutOnAct;
            SelfEquipObj.BtnLb1.text = GlobalString.EquipmentLvUp;
            SelfEquipObj.BtnLb2.text = GlobalString.EquipmentRefine;
            SelfEquipObj.BtnLb3.text = GlobalString.PutOnEquipment;
        }

        // The refine reminder mark follows RemindManager's check for this item.
        SelfEquipObj.Remind2Obj.SetActive(RemindManager.instance.CheckEquipmentRefineRemind(data));
    }

    //設置裝備清單裡面的單個資料
    private void SetEquipCardListChildData(EquipCardListChild listchild,ItemInfo data)
    {
        //已裝備狀態
        string state = string.Empty;
        // A missing SubData counts as unheld here, and its level, effect and rank texts stay
        // empty.
        int holder = 0;
        if (data.SubData != null)
            holder = data.SubData.Holder;
        // A held item shows its holder's display name in the EquipmentDressed text. If the holder
        // card is not found, the text is formatted with an empty name.
        if (holder > 0)
        {
            CardInfo card = DataStore.player.GetCardInfo(holder);
            if (card != null)
            {
                state = CardDataController.GetCardNameReplace(card.ID, card.data.Name);
            }
            state = string.Format(GlobalString.EquipmentDressed, state);
        }

        //設置名字
        CardDataController.SetItemNameLabel(data, listchild.Name);
        listchild.Level.text = data.SubData != null ? data.SubData.Level.ToString() : string.Empty;
        listchild.Effect.text = data.SubData != null ? CardDataController.GetEffectValueStr(data.equipmentData, data.SubData.Level,data.SubData.RankValue) : string.Empty;
        listchild.State.text = state;
        listchild.IconLv.text = data.SubData != null ? string.Format("+{0}", data.SubData.RankValue) : string.Empty;

        //稀有度
        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, listchild.FrameSp);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, listchild.Icon);
        listchild.RankGroup.SetEquipRankSp(data.equipmentData);
        ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, listchild.EffectSprite);
    }

    //依數量創造子物件
    private void CreateListObj()
    {
        // Builds nothing when the card is unknown. Otherwise it builds List_NUM rows named 0, -1,
        // -2 and so on, matching the wrap indices so SortAlphabetically keeps them in list order.
        CardInfo cInfo = DataStore.player.GetCardInfo(mCardSerial);
        if (cInfo == null)
            return;

        for (int i = 0; i < List_NUM; i++)
        {
            GameObject child = NGUITools.AddChild(WrapContentComp.gameObject, ListChildObj);
            child.name = (-i).ToString();
            mChildGroup.Add(child);
            
            if( i == 0 && _newbieObject ) {
                //first child
                EquipCardListChild comp = child.GetComponent<EquipCardListChild>();
                // Guide slot 1 points at the first row's put-on button.
                _newbieObject.SetObj(1, comp.Btn3);
            }

            SetChildData(child, i);
        }
    }

    //設置子物件詳細資料
    private void SetDetailInfo(EquipCardListChild listchild, int realIndex)
    {
        // Rows past the end of the list are hidden, which blanks the extra rows when there are
        // fewer items than rows.
        if (realIndex >= mEquipmentList.Count)
        {
            listchild.ChildObj.SetActive(false);
            return;
        }
        listchild.ChildObj.SetActive(true);

        // List rows show only the put-on button, although all three callbacks and labels are
        // filled.
        listchild.SetBtnActive(false, false, true);
        listchild.Serial = mEquipmentList[realIndex].Serial;
        SetEquipCardListChildData(listchild, mEquipmentList[realIndex]);
        
        //設置各按鈕要做的事情
        listchild.mBtn1Act   = LvUpAct;
        listchild.mBtn2Act   = RefineAct;
        listchild.mBtn3Act   = PutOnAct;
        listchild.mHintAct   = HintAct;
        listchild.BtnLb1.text= GlobalString.EquipmentLvUp;
        listchild.BtnLb2.text= GlobalString.EquipmentRefine;
        listchild.BtnLb3.text= GlobalString.PutOnEquipment;

        CardInfo cardInfo = DataStore.player.GetCardInfo(mCardSerial);
        if (cardInfo == null)
            return;
        // Uses the same friendship test that ranks items in SetListData, so hinted rows sort ahead
        // of unhinted ones with the same holder state.
        if (cardInfo.CheckEquipFrendship(mEquipmentList[realIndex]))
        {
            listchild.FriendshipHintLbl.cachedGameObject.SetActive(true);
            listchild.FriendshipHintLbl.text = GlobalString.EquipmentRemind_ListFriendship;
        }
        else
            listchild.FriendshipHintLbl.cachedGameObject.SetActive(false);
    }

    //設置子物件資料
    private void SetChildData(GameObject obj, int realIndex)
    {
        EquipCardListChild comp = obj.GetComponent<EquipCardListChild>();
        comp.DataIndex = realIndex;
        SetDetailInfo(comp, realIndex);
    }

    //點擊卡片提示界面
    private void HintAct(int serial)
    {
        //秀出提示資訊
        ItemHintView.CreateShowData(serial);
    }

    //玩家離開卡片轉移界面
    private void ChildExitAct()
    {
        this.view.Close();
    }

    //強化
    private void LvUpAct(int serial)
    {
        ItemInfo info = DataStore.player.GetItemInfo(serial);

        // Level-up is refused at the item's LimitLv or at the player's level; e.g. an item at
        // level 30 with a player at level 30 plays the error sound and shows the second message.
        if (info.SubData.Level >= info.equipmentData.LimitLv)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit1);
            return;
        }

        if (info.SubData.Level >= DataStore.player.Level)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit12);
            return;
        }


        App.playSound(AudioBox.instance.Btn03Sound);
        // The picker is hidden, not destroyed, so it can be re-shown after the level-up screen.
        SetUIActive(false);
        EquipLvUp.CreateShowData(serial);
    }

    //精練
    private void RefineAct(int serial)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        SetUIActive(false);
        // The refine screen receives RefineDetailAct to run the server request and ChildExitAct to
        // close this picker.
        EquipRefine.CreateShowData(serial, RefineDetailAct, ChildExitAct);
    }

    /// <summary>
    /// On success the caller's callback runs first, then the list is rebuilt without the consumed
    /// material. On failure only the failure callback runs.
    /// </summary>
    private void RefineDetailAct(int serial, int materialserial, Action successAct, Action failureAct)
    {
        IPropsRepository rep = new PropsRepository();
        rep.SetEquipmentRefine(
            serial, 
            materialserial, 
            () =>
            {
                if (successAct != null)
                    successAct();

                DelChildObj(materialserial);
            },
            () =>
            {
                if (failureAct != null)
                    failureAct();
            });
    }
    

    //穿戴武器
    private void PutOnAct(int serial)
    {
        App.playSound(AudioBox.instance.Put01Sound);
        PutOnEquip(serial, mPartIdx);
    }

    private void PutOnEquip(int equipmentSerial, int partIdx)
    {
        // -1 is the initial value of mPartIdx, so nothing is sent before CreateShowData has set a
        // slot.
        if (partIdx == -1 || equipmentSerial == -1)
            return;

        // Total fighting power is captured before the request, and the difference is shown after
        // success; e.g. 1200 before and 1350 after shows 150. On any other result the picker stays
        // open.
        int oldVal = DataStore.player.TotalFightingPoint;
        ServerProxy.equipItem(mCardSerial, partIdx, equipmentSerial,
            (result) =>
            {
                if (result == Result.Success)
                {
                    int newVal = DataStore.player.TotalFightingPoint;
                    newVal -= oldVal;
                    BattlePowerValueUI.ShowMsg(newVal);
                    view.Close();
                }
            }
        );
    }
}
