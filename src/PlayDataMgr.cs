/*
 * Holds the state of one stage run as a single shared instance: the server's stage data, the
 * player, enemy and mercenary battle roles, the battle items and the rewards collected.
 * SetEnterStageData loads the stage and rewinds the cursors that hand out enemies and items in
 * rotation. CreateEnemyRoleDatas and BackToMapPlay add each battle's money, experience and partner
 * cards to the stage totals. AddNewItem, DelUseItemByID, AddDeathCard and AddMeetEnemy record
 * events that ExitStage, GiveUpStage and UpdateItemsWithServer later send to the server.
 * FinishStage calls ClearDatas, which also drops the shared instance, so the next call to Instance
 * builds a fresh manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayDataMgr {

    /// <summary>
    /// Raised by AddNewItem only when PackIntoPlayerItems appends a new entry to playerItems. It is
    /// not raised when the count of an item already in the list goes up.
    /// </summary>
    public event DelegateDefine.DelegateUseItemReturnVoid OnNewItemAdded;
    /// <summary>
    /// Raised by the CurrentShipAP setter with the new value. ClearDatas writes the backing field
    /// directly, so resetting AP to 0 does not raise it.
    /// </summary>
    public event DelegateDefine.DelegateIntReturnVoid OnAPChanged;

    /// <summary>
    /// Set only in the success callback of ExitStage and reset to null by ClearDatas. While set,
    /// gotItems returns its item list instead of the stage's reward items.
    /// </summary>
    public ExitStageAckData exitStageAckData { get; private set; }

    /// <summary>
    /// Called when the stage starts
    /// </summary>
    /// <param name="data"></param>
    public void SetEnterStageData(EnterStageData data) {
        // Every GetNext*, elite and event getter below reads its lists from this object, so it
        // must be set before any of them is called.
        this.enterStageData = data;

        // The launch card list is replaced, not merged, at stage start. ExitStage later appends
        // the cards the server sends back.
        DataStore.launchFStageCards.Clear();
        DataStore.AddLaunchFStageCard(data.launchFStageCards);

        // A copy of the card book taken before play, so later code can compare it with the book
        // after the stage.
        OldCardBook = DataStore.player.GetCardBookClone();

        ///////////////////////////////////////
        currentGetEnemyIdx = 0;
        // Rewinds every rotation cursor so each stage hands out its lists from the first entry
        // again.
        currentGetEnemyFrontIdx = 0;
        currentGetEnemyBackIdx = 0;
        currentGetBossIdx = 0;
        currentGetNormalItemIdx = 0;
        currentGetRareItemIdx = 0;
        currentGetEliteIndex1 = 0;
        currentGetEliteIndex2 = 0;
        currentGetEliteIndex3 = 0;
        currentGetEliteIndex4 = 0;
        currentGetEliteIndex5 = 0;
        currentGetEventEnemyIndex1 = 0;
        currentGetEventEnemyIndex2 = 0;
        currentGetEventEnemyIndex3 = 0;
        currentGetEventEnemyIndex4 = 0;
        currentGetEventEnemyIndex5 = 0;

        // The hint flag is cleared at stage start. FinishStage calls UpgradeHintView.CheckCreate
        // after the scene switch.
        UpgradeHintView.ShowUpgradeHint = false;
        ///////////////////////////////////////
    }

    /// <summary>
    /// The data form server
    /// </summary>
    /// <returns></returns>
    public EnterStageData getEnterStageData() {
        return this.enterStageData;
    }

    /// <summary>
    /// Hands out enemies in rotation and wraps around. With three entries, successive calls return
    /// entries 0, 1, 2, 0 and so on. It returns null when there is no stage data or the list is
    /// empty.
    /// </summary>
    public EnemyDataFromServer GetNextEnemyData() {
        if (enterStageData == null || enterStageData.EnemyList == null || enterStageData.EnemyList.Count <= 0)
        {
            return null;
        }
        EnemyDataFromServer data = enterStageData.EnemyList[currentGetEnemyIdx];
        ++currentGetEnemyIdx;
        if (currentGetEnemyIdx >= enterStageData.EnemyList.Count)
        {
            currentGetEnemyIdx = 0;
        }
        return data;
    }

    public EnemyDataFromServer GetNextFrontLineEnemyData() {
        // An empty or missing front list logs a warning and returns null, and the cursor is left
        // unchanged.
        if (enterStageData == null || enterStageData.EnemyListFront == null || enterStageData.EnemyListFront.Count <= 0) {
            Util.LogWarning("Front Line Enemy is Empty");
            return null;
        }
        EnemyDataFromServer data = enterStageData.EnemyListFront[currentGetEnemyFrontIdx];
        ++currentGetEnemyFrontIdx;
        if (currentGetEnemyFrontIdx >= enterStageData.EnemyListFront.Count)
        {
            currentGetEnemyFrontIdx = 0;
        }
        return data;
    }

    /// <summary>
    /// Works like the front line getter but has its own cursor, so the two lists rotate
    /// independently.
    /// </summary>
    public EnemyDataFromServer GetNextBackLineEnemyData() {
        if (enterStageData == null || enterStageData.EnemyListBack == null || enterStageData.EnemyListBack.Count <= 0)
        {
            Util.LogWarning("Back Line Enemy is Empty");
            return null;
        }
        EnemyDataFromServer data = enterStageData.EnemyListBack[currentGetEnemyBackIdx];
        ++currentGetEnemyBackIdx;
        if (currentGetEnemyBackIdx >= enterStageData.EnemyListBack.Count) {
            currentGetEnemyBackIdx = 0;
        }

        return data;
    }

    /// <summary>
    /// An index from 0 to 4 selects one of five elite lists, and each list has its own rotating
    /// cursor. Any other index matches no case and returns null. Unlike the getters above, nothing
    /// here checks for null or empty lists before indexing.
    /// </summary>
    public EnemyDataFromServer GetEliteEnemyData(int index) {
        EnemyDataFromServer data = null;
        switch (index) {
            case 0:
                data = enterStageData.EnemyListElite1[currentGetEliteIndex1++];
                if (currentGetEliteIndex1 >= enterStageData.EnemyListElite1.Count)
                {
                    currentGetEliteIndex1 = 0;
                }
                break;
            case 1:
                data = enterStageData.EnemyListElite2[currentGetEliteIndex2++];
                if (currentGetEliteIndex2 >= enterStageData.EnemyListElite2.Count)
                {
                    currentGetEliteIndex2 = 0;
                }
                break;
            case 2:
                data = enterStageData.EnemyListElite3[currentGetEliteIndex3++];
                if (currentGetEliteIndex3 >= enterStageData.EnemyListElite3.Count)
                {
                    currentGetEliteIndex3 = 0;
                }
                break;
            case 3:
                data = enterStageData.EnemyListElite4[currentGetEliteIndex4++];
                if (currentGetEliteIndex4 >= enterStageData.EnemyListElite4.Count)
                {
                    currentGetEliteIndex4 = 0;
                }
                break;
            case 4:
                data = enterStageData.EnemyListElite5[currentGetEliteIndex5++];
                if (currentGetEliteIndex5 >= enterStageData.EnemyListElite5.Count)
                {
                    currentGetEliteIndex5 = 0;
                }
                break;
        }

        return data;
    }

    /// <summary>
    /// Builds a fresh, non-boss EnemyData for event slot 0 to 4. Each slot rotates through its own
    /// server list with its own cursor.
    /// </summary>
    public MapPlayCommonDefine.EnemyData GetEventEnemyData(int index) {
        MapPlayCommonDefine.EnemyData data = new MapPlayCommonDefine.EnemyData();
        data.isBoss = false;
        // The line mode comes from the static quest stage table at the same index, not from the
        // server list. An index outside 0 to 4 still reads this table, and the switch then assigns
        // no server data.
        data.lineMode = MapPlayCommonDefine.StaticDatas.questStageData.EventEnemys[index].Position;

        switch (index) {
            case 0:
                data.dataFromServer = enterStageData.EnemyListEvent1[currentGetEventEnemyIndex1++];
                if (currentGetEventEnemyIndex1 >= enterStageData.EnemyListEvent1.Count)
                {
                    currentGetEventEnemyIndex1 = 0;
                }
                break;
            case 1:
                data.dataFromServer = enterStageData.EnemyListEvent2[currentGetEventEnemyIndex2++];
                if (currentGetEventEnemyIndex2 >= enterStageData.EnemyListEvent2.Count)
                {
                    currentGetEventEnemyIndex2 = 0;
                }
                break;
            case 2:
                data.dataFromServer = enterStageData.EnemyListEvent3[currentGetEventEnemyIndex3++];
                if (currentGetEventEnemyIndex3 >= enterStageData.EnemyListEvent3.Count)
                {
                    currentGetEventEnemyIndex3 = 0;
                }
                break;
            case 3:
                data.dataFromServer = enterStageData.EnemyListEvent4[currentGetEventEnemyIndex4++];
                if (currentGetEventEnemyIndex4 >= enterStageData.EnemyListEvent4.Count)
                {
                    currentGetEventEnemyIndex4 = 0;
                }
                break;
            case 4:
                data.dataFromServer = enterStageData.EnemyListEvent5[currentGetEventEnemyIndex5++];
                if (currentGetEventEnemyIndex5 >= enterStageData.EnemyListEvent5.Count)
                {
                    currentGetEventEnemyIndex5 = 0;
                }
                break;
        }

        return data;
    }

    /// <summary>
    /// Rotates through the boss list like the other getters and returns null when there is none.
    /// </summary>
    public EnemyDataFromServer GetNextBossData() {
        if (enterStageData == null || enterStageData.BossList == null || enterStageData.BossList.Count <= 0)
        {
            return null;
        }
        EnemyDataFromServer data = enterStageData.BossList[currentGetBossIdx];
        ++currentGetBossIdx;
        if (currentGetBossIdx >= enterStageData.BossList.Count)
        {
            currentGetBossIdx = 0;
        }
        return data;
    }

    /// <summary>
    /// With no normal items, it returns a new item group with ID -1 and Num 0 instead of null, so
    /// callers must check the ID. Otherwise it rotates through the list.
    /// </summary>
    public ItemGroup GetNextNormalItem() {
        if (enterStageData == null || enterStageData.MapNormalItems == null || enterStageData.MapNormalItems.Count <= 0)
        {
            ItemGroup emptyItem = new ItemGroup();
            emptyItem.ID = -1;
            emptyItem.Num = 0;
            return emptyItem;
        }
        ItemGroup data = enterStageData.MapNormalItems[currentGetNormalItemIdx];
        int index = data.ID;
        ++currentGetNormalItemIdx;
        if (currentGetNormalItemIdx >= enterStageData.MapNormalItems.Count)
        {
            currentGetNormalItemIdx = 0;
        }
        return data;
    }

    /// <summary>
    /// Returns the same ID -1, Num 0 placeholder as GetNextNormalItem when the rare list is missing
    /// or empty.
    /// </summary>
    public ItemGroup GetNextRareItem() {
        if (enterStageData == null || enterStageData.MapRareItems == null || enterStageData.MapRareItems.Count <= 0)
        {
            ItemGroup emptyItem = new ItemGroup();
            emptyItem.ID = -1;
            emptyItem.Num = 0;
            return emptyItem;
        }
        ItemGroup data = enterStageData.MapRareItems[currentGetRareItemIdx];
        int index = data.ID;
        ++currentGetRareItemIdx;
        if (currentGetRareItemIdx >= enterStageData.MapRareItems.Count)
        {
            currentGetRareItemIdx = 0;
        }
        return data;
    }

    /// <summary>
    /// Rotates through the NPC item list with its own cursor and returns the ID -1 placeholder when
    /// the list is missing or empty.
    /// </summary>
    public ItemGroup GetNextNpcItem() {
        if (enterStageData == null || enterStageData.MapNPCItems == null || enterStageData.MapNPCItems.Count <= 0) {
            ItemGroup emptyItem = new ItemGroup();
            emptyItem.ID = -1;
            emptyItem.Num = 0;
            return emptyItem;
        }
        ItemGroup data = enterStageData.MapNPCItems[currentGetNpcItemIdx];
        int index = data.ID;
        ++currentGetNpcItemIdx;

        if (currentGetNpcItemIdx >= enterStageData.MapNPCItems.Count) {
            currentGetNpcItemIdx = 0;
        }
        return data;
    }

    /// <summary>
    /// Gives 0 both when there is no stage data and when the rare list is empty.
    /// </summary>
    public int GetRareItemCount() {
        if (enterStageData == null || enterStageData.MapRareItems == null || enterStageData.MapRareItems.Count <= 0) {
            return 0;
        }
        return enterStageData.MapRareItems.Count;
    }

    //////////////////////////////////////////////////////////////////////////

    // Gained items
    public List<ItemGroup> gotItems {
        // Prefers the items confirmed by the exit reply. Before that reply it falls back to the
        // reward items sent at stage entry, and it returns null when neither exists.
        get { 
            if (this.exitStageAckData != null) {
                return this.exitStageAckData.items;
            }
            if (this.enterStageData != null) {
                return this.enterStageData.RewardItems;
            }
            return null;
        }
    }
    // Gained Money
    public int gotMoney { get; set; }
    // Gained Money from treasure
    public int treasureMoney { get; set; }
    // Gained Exp
    public int gotExp { get; private set; }
    // Got Partner Card IDs
    public List<int> gotPartnerIDs { get; private set; }

    //////////////////////////////////////////////////////////////////////////

    // Currrent gained Money
    public int currentGotMoney { get; private set; }
    // Current gained Exp
    public int currentGotExp { get; private set; }
    // Current Got Partner Card IDs
    public List<int> currentGotPartnerIds { get; private set; }

    //////////////////////////////////////////////////////////////////////////

    // Player's Items
    public List<BattlePlayCommonDefine.UseItemData> playerItems { get; private set; }

    //////////////////////////////////////////////////////////////////////////

    public List<BattlePlayCommonDefine.LevelUpCardChgInfo> levelUpCardList { get; private set; }

    //////////////////////////////////////////////////////////////////////////

    int m_currentShipAP;

    /// <summary>
    /// Every write raises OnAPChanged with the new value, including a write of the same value.
    /// </summary>
    public int CurrentShipAP {
        get {
            return m_currentShipAP;
        }
        set {
            m_currentShipAP = value;

            if (OnAPChanged != null) {
                OnAPChanged(value);
            }
        }
    }

    int m_enemyCurrentShipAP;
    /// <summary>
    /// Unlike CurrentShipAP, this setter raises no event.
    /// </summary>
    public int EnemyCurrentShipAP {
        get {
            return m_enemyCurrentShipAP;
        }
        set {
            m_enemyCurrentShipAP = value;
        }
    }

    public byte GetCurrentStageRank() {
        return currentStageRank;
    }

    /// <summary>
    /// The rank never drops below 1. Starting from 3, successive calls give 2, 1, 1.
    /// </summary>
    public void ReduceCurrentStageRank() {
        currentStageRank--;
        if (currentStageRank < 1) {
            currentStageRank = 1;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    private static PlayDataMgr _instance;
    /// <summary>
    /// Creates the manager the first time it is asked for. After ClearDatas sets _instance to null,
    /// the next access builds a new manager. Any event subscribers stay attached to the old
    /// instance.
    /// </summary>
    public static PlayDataMgr Instance {
        get {
            if (PlayDataMgr._instance == null) {
                PlayDataMgr._instance = new PlayDataMgr();
            }
            return PlayDataMgr._instance;
        }
    }

    /// <summary>
    /// The lists are created before ClearDatas runs because ClearDatas calls Clear on them. The
    /// play speed index is then loaded from Preferences.
    /// </summary>
    private PlayDataMgr() {
        gotPartnerIDs = new List<int>();
        currentGotPartnerIds = new List<int>();
        playerItems = new List<BattlePlayCommonDefine.UseItemData>();
        levelUpCardList = new List<BattlePlayCommonDefine.LevelUpCardChgInfo>();

        this.ClearDatas();

        ResetToCurrentPlaySpeed();
    }



    //////////////////////////////////////////////////////////////////////////
    // Selected player role cards

    public RoleData[] playerRoleDatas;

    //////////////////////////////////////////////////////////////////////////
    // Enemies

    public RoleData[] enemyRoleDatas;

    //////////////////////////////////////////////////////////////////////////

    public void ClearDatas() {
        // Resets all stage and battle state to its starting values. Rank goes back to 3 and AP to
        // 0, and the recorded item, death and enemy lists are emptied.
        playerRoleDatas = null;
        mercenaryRoleData = null;
        currentMercenaryData = null;
        enemyRoleDatas = null;

        gotMoney = 0;
        treasureMoney = 0;
        gotExp = 0;
        gotPartnerIDs.Clear();

        currentGotMoney = 0;
        currentGotExp = 0;
        currentGotPartnerIds.Clear();

        playerItems.Clear();
        // This writes the backing field, so OnAPChanged is not raised during the reset.
        m_currentShipAP = 0;

        levelUpCardList.Clear();

        currentStageRank = 3;
        enterStageData = null;

        this.exitStageAckData = null;

        this.addItemsList.Clear();
        this.delItemsList.Clear();
        this.deathCards.Clear();
        this.MeetEnemies.Clear();
        OldCardBook = null;

        // Drops the shared instance. The object this was called on keeps its cleared state, but
        // Instance will return a different object afterwards.
        PlayDataMgr._instance = null;
    }

    /// <summary>
    /// Restores HP to MaxHP for every non-null player role. MP is refilled and effects are removed
    /// only when their flags are true.
    /// </summary>
    public void RebornAllPlayerRoles(bool resetMP = false, bool clearEffect = false) {

        foreach (RoleData role in playerRoleDatas) {
            if (role != null) {
                role.HP = role.MaxHP;
                if (resetMP) {
                    role.MP = role.MaxMP;
                }
                if (clearEffect) {
                    role.RemoveAllEffects();
                }
            }
        }
    }

    /// <summary>
    /// Does the same restoration for enemyRoleDatas.
    /// </summary>
    public void RebornAllEnemyRoles(bool resetMP = false, bool clearEffect = false) {

        foreach (RoleData role in enemyRoleDatas) {
            if (role != null) {
                role.HP = role.MaxHP;
                if (resetMP) {
                    role.MP = role.MaxMP;
                }
                if (clearEffect) {
                    role.RemoveAllEffects();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds playerItems from the player's whole inventory. Items that are not battle-usable are
    /// filtered out in PackIntoPlayerItems.
    /// </summary>
    public void LoadPlayerItems() {
        playerItems.Clear();

        ItemGroup ig = new ItemGroup();
        // A single ItemGroup is reused for every item. PackIntoPlayerItems only reads its ID and
        // Num and never keeps the object.
        foreach (var item in DataStore.player.Items) {
            ig.ID = item.Value.ID;
            ig.Num = item.Value.Num;

            this.PackIntoPlayerItems(ig);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="itemGroup"></param>
    /// <param name="limitAmount">當表格中 BFAmount > 0的物品，增加的數量會限制在 BFAmount，
    /// 除非傳入 false </param>
    /// <returns></returns>
    private BattlePlayCommonDefine.UseItemData PackIntoPlayerItems(ItemGroup itemGroup, bool limitAmount = true) {
        // Adds an item to playerItems only when it is a WAR_USEITEM whose info table row has
        // BFAmount above 0. It returns the entry only when a new one was appended, and null when
        // an existing entry was updated or the item was skipped.
        BattlePlayCommonDefine.UseItemData newUseItem = null;
        ItemData data = DataStore.GetItemData(itemGroup.ID);
        if (data != null && data.Category == ItemCategory.WAR_USEITEM) {
            ItemInfoTabData idt = DataStore.GetItemInfoTabData(data.ID);
            // ItemInfoTab中沒有BFAmount > 0的物品才允許使用
            if (idt != null && idt.BFAmount > 0) {

                BattlePlayCommonDefine.UseItemData foundItem = GetUseItemDataByID(itemGroup.ID);
                if (foundItem == null) {
                    newUseItem = new BattlePlayCommonDefine.UseItemData();
                    newUseItem.itemInfoTabData = idt;
                    // During battle preparation, a new entry whose checkEquip is false is dropped
                    // and null is returned before anything is added.
                    if (BattlePrepareUI.IsInBattlePrepare && !newUseItem.checkEquip) {
                        return null;
                    }
                    int intgAmount = itemGroup.Num;
                    if (limitAmount) {
                        // The first amount is clamped to the table limit. With Num 5 and BFAmount
                        // 3, canUseNum becomes 3.
                        intgAmount = itemGroup.Num > idt.BFAmount ? idt.BFAmount : itemGroup.Num;
                    }
                    newUseItem.canUseNum = intgAmount;
                    playerItems.Add(newUseItem);
                }
                else {
                    // When the existing count is below the limit, the sum is clamped. With
                    // canUseNum 2, Num 4 and BFAmount 3, the result is 3.
                    if (limitAmount && foundItem.canUseNum < idt.BFAmount) {
                        int intgAmount = foundItem.canUseNum + itemGroup.Num;
                        if (intgAmount > idt.BFAmount) {
                            intgAmount = idt.BFAmount;
                        }
                        foundItem.canUseNum = intgAmount;
                    }
                    else {
                        // In every other case the full amount is added with no clamp.
                        foundItem.canUseNum += itemGroup.Num;
                    }
                }
            }
        }

        return newUseItem;
    }

    /// <summary>
    /// Records the pickup for the server first. Battle-usable items are then packed without the
    /// BFAmount limit, and OnNewItemAdded is raised only when a new entry was created.
    /// </summary>
    public void AddNewItem(int id, int count) {  
        ItemData data = DataStore.GetItemData(id);

        var updated = new UpdatedItemData();
        updated.item = id;
        updated.amount = count;
        // The record is added before the category check, so every added item is reported by
        // UpdateItemsWithServer, whether or not it can be used in battle.
        addItemsList.Add(updated);

        if (data.Category == ItemCategory.WAR_USEITEM) {
            ItemGroup ig = new ItemGroup();
            ig.ID = id;
            ig.Num = count;

            BattlePlayCommonDefine.UseItemData newUseItem = this.PackIntoPlayerItems(ig, false);
            if (newUseItem != null) {
                if (OnNewItemAdded != null) {
                    OnNewItemAdded(newUseItem);
                }
            }
        }
    }

    /// <summary>
    /// A linear search that returns the first entry whose info table ID matches, or null.
    /// </summary>
    public BattlePlayCommonDefine.UseItemData GetUseItemDataByID(int id) {
        foreach (BattlePlayCommonDefine.UseItemData uitem in playerItems) {
            if (uitem.itemInfoTabData.ID == id) {
                return uitem;
            }
        }

        return null;
    }

    /// <summary>
    /// Records one used item for the server, then decrements the first matching entry and removes
    /// it when it reaches 0. The record is added even if no entry matches.
    /// </summary>
    public void DelUseItemByID(int id) {
        var updated = new UpdatedItemData();
        updated.item = id;
        updated.amount = 1;
        delItemsList.Add(updated);

        for (int i = 0 ; i < playerItems.Count ; i++) {
            BattlePlayCommonDefine.UseItemData uitem = playerItems[i];

            if (uitem.itemInfoTabData.ID == id) {
                uitem.canUseNum -= 1;
                if (uitem.canUseNum <= 0) {
                    // Returning right after RemoveAt means the shifted indices are never visited.
                    playerItems.RemoveAt(i);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Each card serial is stored only once, however often the card dies. ExitStage sends the list.
    /// </summary>
    public void AddDeathCard(int cardSerial) {
        if (!deathCards.Contains(cardSerial))
        {
            deathCards.Add(cardSerial);
        }
    }

    /// <summary>
    /// Records an enemy's dictionary index only the first time it is seen and only if the player's
    /// card book still marks it as never met. ExitStage and GiveUpStage send these and mark them as
    /// met when the server succeeds.
    /// </summary>
    public void AddMeetEnemy(int cardID) {
        var card = DataStore.GetCardData(cardID);
        // An unknown card ID comes back as CardData.Null, and nothing is recorded for it.
        if (card == CardData.Null) {
            return;
        }
        int dictIdx = card.DictionaryIdx;

        if (!MeetEnemies.Contains(dictIdx)
        && DataStore.player.GetCardBookKind(dictIdx) == IllustrationKind.Never) {
            MeetEnemies.Add(dictIdx);
        }
    }

    /// <summary>
    /// 处理从服务器分析数据，设置玩家角色
    /// </summary>
    public void LoadPlayerRoleDatas() {
        // Fills the six player slots. For a player whose newbie value is 3, the team is built
        // here, fixed to level 90 and placed by loop index; otherwise it comes from the player's
        // saved team and battle positions.
        CreateNewPlayerRoleDatas();

        for (uint i = 0; i < 6; i++) {
            if (DataStore.player.newbie == 3) {
                CardInfo cardInfo = new CardInfo();
                if (i == 0) {
                    cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                } else if (i == 1 || i == 2) {
                    // Slots 1 and 2 read card IDs from constant table keys 33 and 34. Slots 3 to 5
                    // read keys 43, 44 and 45.
                    cardInfo.ID = DataStore.GetConstantTabData(32 + (int)i);
                } else {
                    cardInfo.ID = DataStore.GetConstantTabData(40 + (int)i);
                }
                // A table value of 0 leaves that slot empty.
                if (cardInfo.ID == 0) {
                    playerRoleDatas[i] = null;
                } else {
                    cardInfo.Lv = 90;
                    SetPlayerRoleDatas(i, cardInfo, true);
                }
            } else {
                // The loop index is not used for placement here. SetPlayerRoleDatas finds the slot
                // through GetPlayerRolePos.
                SetPlayerRoleDatas(i, DataStore.player.GetCardInfo(DataStore.player.Team[i]));
            }
        }
    }

    /// <summary>
    /// Maps a card to a battle slot in two steps. First it finds the card's index in the team, then
    /// the slot whose battlePos value equals that index. For example, with team [10, 20, 30, 0, 0,
    /// 0] and battlePos [2, 0, 1, 3, 4, 5], serial 20 has team index 1, and battlePos[2] is 1, so
    /// the slot is 2.
    /// </summary>
    public uint GetPlayerRolePos(CardInfo cardInfo, int[] team, int[] battlePos) {
        int teamPos = 0;
        int cardSerial = cardInfo.Serial;
        for (teamPos = 0; teamPos < 6; ++teamPos)
        {
            if (team[teamPos] == cardSerial)
            {
                break;
            }
        }

        uint pos = 0;
        for (pos = 0; pos < 6; ++pos) 
        {
            if (battlePos[pos] == teamPos) 
            {
                break;
            }
        }
        // If no slot matches, the loop ends and 6 is returned, which lies outside the six slots.
        return pos;
    }

    // Initialize player role datas（For testing QuestResultUI)
    public void CreateNewPlayerRoleDatas()
    {
        // Replaces the array with six empty slots. Any roles built earlier are discarded.
        playerRoleDatas = new RoleData[6];
        for (uint i = 0; i < 6; i++)
        {
            playerRoleDatas[i] = null;
        }
    }

    // Set player role datas by card infos 
    public void SetPlayerRoleDatas(uint idx, CardInfo cardInfo, bool isNewbie = false)
    {
        // Builds a full battle role for one card. The steps run in order: name, equipment
        // recalculation, learned skills, passive skills, then HP and MP. A null card leaves the
        // slot untouched.
        if (cardInfo == null)
        {
            return;
        }
        uint cardPos;
        if (isNewbie) {
            cardPos = idx;
        } else {
            // Outside the newbie path, idx is ignored and the slot comes from the player's team
            // and battle positions.
            cardPos = GetPlayerRolePos(cardInfo, DataStore.player.Team, DataStore.player.BattlePos);
        }
        playerRoleDatas[cardPos] = new RoleData();
        RoleData role = playerRoleDatas[cardPos];
        role.Name = CardDataController.GetCardNameReplace(cardInfo.ID, cardInfo.data.Name);

        // 计算裝備對卡牌造成衝擊值的變化 BEGIN

        List<ItemInfo> equipItems = new List<ItemInfo>();
        for (int i = 0; i < cardInfo.Equipment.Length; ++i) {
            ItemInfo equipItem = cardInfo.GetEquipItem(i);

            if (equipItem != null) {
                equipItems.Add(equipItem);
            }
        }

        // Equipment values are recalculated on the card before the card is attached, so skills and
        // stats read the updated values.
        cardInfo.ReCalculateEquipmentValues(equipItems);

        // 計算裝備對卡牌造成衝擊值的變化 END

        role.m_CardInfo = cardInfo;
        if (role.m_CardInfo == null)
        {
            return;
        }

        // Learned skills are refreshed before LearnedSkillCount is read to size the skill array.
        role.m_CardInfo.CheckLearnSkill();

        //
        // Add default skills
        role.bIsPlayer = true;
        role.roleSkillDatas = new SkillTableData[role.m_CardInfo.LearnedSkillCount];
        for (int i = 0; i < role.m_CardInfo.LearnedSkillCount; ++i)
        {
            role.roleSkillDatas[i] = role.m_CardInfo.GetLearnedSkill(i);
        }
        
        // Passive skills are parsed from the skill array just filled, so this call must follow the
        // loop.
        role.ParsePassiveSkills();

        role.m_RolePos = cardPos;
        // HP and MP are set last, so they start at whatever maximum the earlier steps produce.
        role.HP = role.MaxHP;
        role.MP = role.MaxMP;
    }

    public void SetEnemyRoleDatas(uint idx, CardInfo cardInfo, List<ItemInfo> equipments,
        string playerName = null, List<CardSharedData> cardSharedDatas = null, List<CardInfo> teamCards = null, int[] team = null,
        int[] battlePos = null) {
        // The slot comes from the team and battlePos passed in, not from the player's own.
        // enemyRoleDatas must already be allocated.
        uint cardPos = GetPlayerRolePos(cardInfo, team, battlePos);

        enemyRoleDatas[cardPos] = new RoleData();
        RoleData role = enemyRoleDatas[cardPos];
        role.Name = CardDataController.GetCardNameReplace(cardInfo.ID, cardInfo.data.Name, playerName);

        role.m_CardInfo = cardInfo;
        // SetAsEnemy applies the given equipment and shared data before learned skills are
        // checked, so the skill list reflects the enemy setup.
        role.m_CardInfo.SetAsEnemy(equipments, cardSharedDatas, teamCards, team);
        if (role.m_CardInfo == null)
        {
            return;
        }

        role.m_CardInfo.CheckLearnSkill();

        //
        // Add default skills
        role.bIsPlayer = false;
        role.roleSkillDatas = new SkillTableData[role.m_CardInfo.LearnedSkillCount];
        for (int i = 0; i < role.m_CardInfo.LearnedSkillCount; ++i)
        {
            role.roleSkillDatas[i] = role.m_CardInfo.GetLearnedSkill(i);
        }

        role.ParsePassiveSkills();

        role.m_RolePos = cardPos;
        role.HP = role.MaxHP;
        role.MP = role.MaxMP;
    }

    /// <summary>
    /// The single mercenary role and its source data. CreateMercenaryRoleData sets them, and both
    /// ClearDatas and ClearMercenaryData reset them.
    /// </summary>
    RoleData mercenaryRoleData = null;
    MercenaryData currentMercenaryData = null;
    /// <summary>
    /// Builds the mercenary as a player-side role from the leader card. When no skill levels are
    /// shared, it uses four zero skill levels.
    /// </summary>
    public RoleData CreateMercenaryRoleData(MercenaryData data) {

        currentMercenaryData = data;
        mercenaryRoleData = new RoleData();
        mercenaryRoleData.Name = CardDataController.GetCardNameReplace(data.leaderInfo.ID, data.leaderInfo.data.Name, data.playerName);

        mercenaryRoleData.bIsPlayer = true;
        mercenaryRoleData.bIsMercenary = true;
        mercenaryRoleData.m_CardInfo = data.leaderInfo;
        if (data.cardSharedData == null || data.cardSharedData.SkillLevels == null) {
            mercenaryRoleData.m_CardInfo.SetAsMercenary(new int[4] { 0, 0, 0, 0 });
        }
        else {
            mercenaryRoleData.m_CardInfo.SetAsMercenary(data.cardSharedData.SkillLevels);
        }
        mercenaryRoleData.m_CardInfo.CheckLearnSkill();

        //
        // Add default skills
        mercenaryRoleData.roleSkillDatas = new SkillTableData[mercenaryRoleData.m_CardInfo.LearnedSkillCount];
        for (int i = 0; i < mercenaryRoleData.m_CardInfo.LearnedSkillCount; i++) {
            mercenaryRoleData.roleSkillDatas[i] = mercenaryRoleData.m_CardInfo.GetLearnedSkill(i);
        }

        // Position 7 lies outside slots 0 to 5 used by playerRoleDatas.
        mercenaryRoleData.m_RolePos = 7;
        mercenaryRoleData.HP = mercenaryRoleData.MaxHP;
        mercenaryRoleData.MP = mercenaryRoleData.MaxMP;

        return mercenaryRoleData;
    }

    public MercenaryData GetCurrentMercenaryData() {
        return currentMercenaryData;
    }

    public RoleData GetMercenaryRoleData() {
        return mercenaryRoleData;
    }

    /// <summary>
    /// Clears only the mercenary; player and enemy roles are left as they are.
    /// </summary>
    public void ClearMercenaryData() {
        currentMercenaryData = null;
        mercenaryRoleData = null;
    }

    //获取玩家卡牌角色数据
    public RoleData[] GetPlayerRoleDatas()
    {
        // Builds the roles on first request, so callers never get null unless loading throws.
        if (this.playerRoleDatas == null)
        {
            this.LoadPlayerRoleDatas();
        }
        return playerRoleDatas;
    }

    public RoleData[] GetBattlePrepareData() 
    {
        // Returns a light preview indexed by team order, not battle position. Each role has only a
        // name and card, with no skills, HP or MP, and a team value of 0 leaves the slot null.
        var roleDatas = new RoleData[6];
        for (uint i = 0; i < 6; i++)
        {
            if (DataStore.player.Team[i] == 0) 
            {
                roleDatas[i] = null;
                continue;
            }
            CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            var role = new RoleData();
            role.Name = CardDataController.GetCardNameReplace(cardInfo.ID, cardInfo.data.Name);
            role.m_CardInfo = cardInfo;
            if (role.m_CardInfo == null)
            {
                continue;
            }
            roleDatas[i] = role;
        }
        return roleDatas;
    }

    // For testing BattleScene
    public void SetTestPlayerRoleDatas(RoleData[] roleDatas)
    {
        // Replaces the roles with the given array as is, and GetPlayerRoleDatas will not reload
        // while it is non-null.
        this.playerRoleDatas = roleDatas;
    }
    //是否已有角色 
    public bool HasPlayerRoleDatas() 
    {
        if (playerRoleDatas == null) 
        {
            return false;
        }
        else 
        {
            return true;
        }
    }
    //检查敌人数据是否合规
    public void CreateEnemyRoleDatas(List<MapPlayCommonDefine.EnemyData> meetEnemys,
        string playerName = null, List<CardSharedData> cardSharedDatas = null, List<CardInfo> teamCards = null, int[] team = null) {
        // Builds the enemy roles for one battle and resets this battle's money, experience and
        // partner totals. BackToMapPlay later adds these totals to the stage totals.
        currentGotMoney = 0;
        currentGotExp = 0;
        currentGotPartnerIds.Clear();

        int meetEnemyNum = meetEnemys.Count;
        //做错误检查  
        int intg_temp = Global.Max_Squad_Size_AWar;
        if (intg_temp > Global.Max_Squad_Size_AWar)
        {
            Debug.LogError("This block has more than " + Global.Max_Squad_Size_AWar + " enemys!");
            intg_temp = Global.Max_Squad_Size_AWar;
        }
        // Create Default EnemyRoleDatas
        enemyRoleDatas = new RoleData[intg_temp];

        ////////////////////////////////////////////////////

        // Part 1
        // 先创建BOSS
        for (int i = 0; i < meetEnemyNum; i++) {
            // A front-line boss is given slot 1 before anyone else is placed, so the random
            // placement of the other enemies treats slot 1 as taken.
            if (meetEnemys[i].isBoss && meetEnemys[i].lineMode == 0) {
                // Boss Front
                enemyRoleDatas[1] = new RoleData();
            }
        }

        for (int i = 0; i < meetEnemyNum; i++)
        {
            MapPlayCommonDefine.EnemyData enemy = meetEnemys[i];

            int pos = 0;
            if (enemy.isBoss && enemy.lineMode == 0) {
                // Boss Front
                pos = 1;
            } else {
                // Non-boss enemies, and bosses not on the front line, get a free slot from
                // FindLinePos and a new role there.
                pos = FindLinePos(enemy.lineMode);
                enemyRoleDatas[pos] = new RoleData();
            }
            RoleData role = enemyRoleDatas[pos];
            role.isBoss = enemy.isBoss;
            role.bIsPlayer = false;
            role.m_CardInfo = new CardInfo();
            role.m_CardInfo.ID = enemy.dataFromServer.enemyID;
            role.m_CardInfo.SetAsEnemy(enemy.equipments, cardSharedDatas, teamCards, team);    
            role.Name = CardDataController.GetCardNameReplace(role.m_CardInfo.ID, role.m_CardInfo.data.Name, playerName);
            // Enemy level comes from the stage level, not from the card.
            role.m_CardInfo.Lv = enterStageData.StageLV;
            role.m_RolePos = (uint)pos;
            role.m_CardInfo.CheckLearnSkill();

            //
            // Add default skills
            role.roleSkillDatas = new SkillTableData[role.m_CardInfo.LearnedSkillCount];
            for (int j = 0; j < role.m_CardInfo.LearnedSkillCount; ++j)
            {
                role.roleSkillDatas[j] = role.m_CardInfo.GetLearnedSkill(j);
            }
            role.ParsePassiveSkills();

            role.HP = role.MaxHP;
            role.MP = role.MaxMP;

            // Partner rewards are limited to 3 per stage, counting ones already banked. With 2
            // banked, the first enemy with a reward ID adds one, and later enemies add none.
            int num = gotPartnerIDs.Count + currentGotPartnerIds.Count;
            if (num < 3 && enemy.dataFromServer.rewardID != 0)
            {
                currentGotPartnerIds.Add(enemy.dataFromServer.rewardID);
                
                role.giveCard = true;
            }
        
            // Money and experience are added for every enemy, whether or not it gives a card.
            role.giveMoney = enemy.dataFromServer.giveMoney;
            currentGotMoney += role.giveMoney;
            role.giveExp = enemy.dataFromServer.giveExp;
            currentGotExp += role.giveExp;
        }
    }

    /// <summary>
    /// Picks a random slot in the requested half: 0 is the front, 1 the back, and any other value
    /// the whole array. If that slot is taken, it takes the first free slot in the same half, then
    /// the first free slot anywhere.
    /// </summary>
    private int FindLinePos(int lineMode) {
        // Half the squad size, rounded down. With a squad size of 6 this is 3: front slots 0 to 2
        // and back slots 3 to 5.
        int linePerSide = (int)(Global.Max_Squad_Size_AWar * 0.5);
        int pos = 0;

        //想插入前线
        if (lineMode == 0) {
            // Unity's integer Random.Range excludes its upper bound, so the result stays inside
            // the half.
            pos = UnityEngine.Random.Range(0, linePerSide);
        } else if(lineMode == 1) {
            pos = UnityEngine.Random.Range(linePerSide, Global.Max_Squad_Size_AWar);
        } else {
            pos = UnityEngine.Random.Range(0, Global.Max_Squad_Size_AWar);
        }

        if (enemyRoleDatas[pos] == null) {
            return pos;
        }

        // The fallback searches the half that holds the random slot, which for mode 2 may be
        // either half.
        int posBegin = pos < linePerSide ? 0 : linePerSide;

        for (int i = posBegin; i < posBegin + linePerSide; i++) {
            if (enemyRoleDatas[i] == null) {
                return i;
            }
        }

        for (int i = 0; i < Global.Max_Squad_Size_AWar; i++) {
            if (enemyRoleDatas[i] == null) {
                return i;
            }
        }

        // If no slot is free, the random slot is returned even though it is occupied, and the
        // caller puts a new role there.
        return pos;
    }

    // 获取战斗数据敌人数据
    public RoleData[] GetEnemyRoleDatas()
    {
        return enemyRoleDatas;
    }

    /// <summary>
    /// Adds this battle's totals to the stage totals. It does not clear the current values, and
    /// CreateEnemyRoleDatas resets them at the next battle.
    /// </summary>
    private void GetCurrentRewards() {
        // 当前赢得的卡牌奖励进行合并
        foreach (int id in currentGotPartnerIds) {
            this.gotPartnerIDs.Add(id);
        }
        // 当前赢得的钱进行合并
        gotMoney += currentGotMoney;
        // 当前赢得的经验进行合并
        gotExp += currentGotExp;
    }

    /// <summary>
    /// Closes the battle menus and banks the battle rewards. It then gives each living player role
    /// 10% of its total MP and clears battle effects.
    /// </summary>
    public void BackToMapPlay() {
       
        PlayMenuUI.DestroyUI();
        SimpleMsgBox.HideMsgBox();

        this.GetCurrentRewards();

        foreach (var role in playerRoleDatas) {
            if (role != null) {
                // The gain is rounded away from zero: a total MP of 45 gives 4.5, which rounds to
                // 5.
                role.MP += (int)Math.Round(role.m_CardInfo.TotalValues.MP * 0.1f, MidpointRounding.AwayFromZero); 
                role.ClearBattleEffects();
            }
        }
    }
    /// <summary>
    /// For Testing
    /// </summary>
    public void LoadTestReward() {
        // 测试用
        currentGotMoney = 123;
        currentGotExp = 456;
        currentGotPartnerIds.Clear();
        if (gotPartnerIDs.Count < 3) {
            currentGotPartnerIds.Add(2023001);
            currentGotPartnerIds.Add(1043001);
            currentGotPartnerIds.Add(1033001);
        }

        // Fixed test values only.
        MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp = 9999;
    }

    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Called when the player clear the stage
    /// </summary>
    /// <param name="onCompleted"></param>
    public void ExitStage(Action onCompleted)
    {
        // Sends the stage results to the server. On success, it replaces the local rewards with
        // the server's confirmed ones, builds the level-up list, fetches the recommended sale and
        // only then calls onCompleted. On failure, onCompleted is never called.
        var player = DataStore.player;

        var reqData = new ExitStageReqData();
        // Treasure money is kept out of the request and added back after the reply. With gotMoney
        // 500 and treasureMoney 100, 400 is sent; if the server confirms 380, gotMoney becomes
        // 480.
        reqData.coins = this.gotMoney - this.treasureMoney;
        reqData.exp = this.gotExp;
        // The request holds the same list object as gotPartnerIDs, not a copy.
        reqData.cards = this.gotPartnerIDs;

        reqData.clearStageRank = this.currentStageRank;
        reqData.deathCards = this.deathCards;
        reqData.enemies = this.MeetEnemies;

        ServerProxy.exitStage(reqData, (Result result, ExitStageAckData ackData) => {
            if (result == Result.SUCCESS) {

                foreach (var enemy in reqData.enemies) {
                    DataStore.player.UpdateCardBook(enemy, IllustrationKind.Meet);
                }

                this.exitStageAckData = ackData;
                DataStore.AddLaunchFStageCard(ackData.launchFStageCards);

                // The server's amounts overwrite the local totals, which can differ from what was
                // sent.
                gotMoney = ackData.realRewards.coins;
                gotMoney += treasureMoney;
                gotExp = ackData.realRewards.exp;
                gotPartnerIDs = ackData.realRewards.cards;
                int ulNum = ackData.levelUpCards.Count;
                levelUpCardList.Clear();
                for (int o = 0; o < ulNum; o++)
                {
                    BattlePlayCommonDefine.LevelUpCardChgInfo chgInfo = new BattlePlayCommonDefine.LevelUpCardChgInfo();
                    CardInfo cardInfo = player.GetCardInfo(ackData.levelUpCards[o].CardSerial);
                    // Two clones of the card are made, differing only in level, so the result
                    // screen can show the card before and after.
                    var oldInfo = cardInfo.clone();
                    oldInfo.Lv = ackData.levelUpCards[o].oldLV;
                    var newInfo = cardInfo.clone();
                    newInfo.Lv = ackData.levelUpCards[o].newLV;
                    chgInfo.oldCardInfo = oldInfo;
                    chgInfo.newCardInfo = newInfo;
                    levelUpCardList.Add(chgInfo);
                }
                
                // The recommended sale request runs before onCompleted, so the sale data is stored
                // first.
                PlayDataMgr.Instance.rquireRecommendSale(() => {
                    if (onCompleted != null) {
                        onCompleted();
                    }
                });
            }
        });
    }

    /// <summary>
    /// Called when the player retreat or defeat
    /// </summary>
    /// <param name="onCompleted"></param>
    public void GiveUpStage(Action onCompleted) 
    {
        // Reports the enemies met when the stage is abandoned. On success, it marks them as met in
        // the card book and calls onCompleted; no rewards are sent.
        var enemies = this.MeetEnemies;
        ServerProxy.giveUpStage(enemies, result => {
            if (result == Result.SUCCESS) {

                foreach (var enemy in enemies) {
                    DataStore.player.UpdateCardBook(enemy, IllustrationKind.Meet);
                }

                if (onCompleted != null) {
                    onCompleted();
                }
            }
        });
    }

    /// <summary>
    /// Called after END menu shows
    /// </summary>
    /// <param name="updateCompleted"></param>
    public void UpdateItemsWithServer(Action updateCompleted)
    {
        // Sends the added and used item records collected during the stage. The callback runs only
        // on success, and the lists are not cleared here.
        ServerProxy.updateItems(this.addItemsList, this.delItemsList, result => {
            if (result == Result.SUCCESS && updateCompleted != null) {
                updateCompleted();
            }
        });
    }

    /// <summary>
    /// Resets the static stage data and this manager, then returns to the main scene's quest page
    /// and checks for an upgrade hint. The callback argument is not used.
    /// </summary>
    public void FinishStage(Action callback = null)
    {
        MapPlayCommonDefine.StaticDatas.Clear();
        // After this call Instance returns a new manager, so references held to the old one see
        // only cleared data.
        this.ClearDatas();

        App.changeSceneUI("Main", delegate {
            MainUI.ChangeToQuestPage();
            UpgradeHintView.CheckCreate();
        });
    }

    /// <summary>
    /// Expects a dictionary with "Type" and "Data" keys. Types 1 to 4 map to item sale, hero sale,
    /// teaching experience and friendship support. A missing key or any other type returns null and
    /// adds nothing.
    /// </summary>
    public RecommendSaleInfo AnalysisRecommendSaleData(object data) {
        var dictData = data as Dictionary<string, object>;
        object type;
        object subData;
        RecommendSaleInfo info = null;
        if (dictData.TryGetValue("Type", out type) && dictData.TryGetValue("Data", out subData)) {
            switch (System.Convert.ToInt32(type)) {
                case 1: {        
                    info = new RecommendSaleInfo();
                    RecommendItemInfo rmii = new RecommendItemInfo();
                    Util.toObject(rmii, subData as Dictionary<string, object>);
                    info.type = RecommendSaleType.SALE_ITEM;
                    info.Id = rmii.Item;
                    info.Currency = rmii.Currency;
                    info.Price = rmii.Price;
                    info.EndTime = rmii.EndTime;
                    info.Amount = rmii.Amount;
                    break;
                }
                case 2: {
                    info = new RecommendSaleInfo();
                    RecommendHeroInfo rmhi = new RecommendHeroInfo();
                    Util.toObject(rmhi, subData as Dictionary<string, object>);
                    info.type = RecommendSaleType.SALE_HERO;
                    info.Id = rmhi.Card;
                    info.Currency = rmhi.Currency;
                    info.Price = rmhi.Price;
                    info.EndTime = rmhi.EndTime;
                    break;
                }
                case 3: {
                    info = new RecommendSaleInfo();
                    RecommendTeachInfo rmti = new RecommendTeachInfo();
                    Util.toObject(rmti, subData as Dictionary<string, object>);
                    info.type = RecommendSaleType.TEACH_EXP;
                    // For type 3, the experience value is stored in Id and the needed item amount
                    // in Price, and Currency is fixed at 0.
                    info.Id = rmti.Exp;
                    info.Currency = 0;
                    info.Price = rmti.ItemAmountNeeded;
                    info.EndTime = rmti.FinishTime;
                    break;
                }
                case 4: {
                    info = new RecommendSaleInfo();
                    info.type = RecommendSaleType.FriendshipSupport;
                    // Type 4 copies the fields directly onto the result and keeps the object that
                    // Util.toObject returns.
                    info = Util.toObject(info, subData as Dictionary<string, object>);
                    break;
                }
            }
            if (info != null) {
                // Each parsed sale is added to the player's list as well as returned.
                DataStore.player.RecommendSaleList.Add(info);
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Fetches the recommended sale and stores it, possibly null, as the player's current sale
    /// event. The callback runs only when the request succeeds.
    /// </summary>
    public void rquireRecommendSale(System.Action callback) {
        ServerProxy.requireRecommendSale((result, data) => {
            if (result == Result.SUCCESS) {
                DataStore.player.RecommendSaleEvent = AnalysisRecommendSaleData(data);
                if (callback != null) {
                    callback();
                }
            }
        });
    }

    #region [ Speed ]

    /// <summary>
    /// The speeds are indexed by currentPlaySpeedIdx, which is saved in Preferences.
    /// </summary>
    float[] playSpeeds = new float[] { 1f, 2f };

    public float CurrentPlaySpeed {
        get {
            return playSpeeds[currentPlaySpeedIdx];
        }
    }

    /// <summary>
    /// Cycles the speed index 0, 1, 0, saves it and applies it to Time.timeScale at once.
    /// </summary>
    public void NextPlaySpeed() {
        currentPlaySpeedIdx++;
        if (currentPlaySpeedIdx >= playSpeeds.Length) {
            currentPlaySpeedIdx = 0;
        }

        Preferences.playSpeedIndex = currentPlaySpeedIdx;
        Time.timeScale = this.CurrentPlaySpeed;

    }

    int currentPlaySpeedIdx;

    /// <summary>
    /// Uses setIdx when it is a valid index, and otherwise the saved preference. It does not change
    /// Time.timeScale.
    /// </summary>
    public void ResetToCurrentPlaySpeed(int setIdx = -1) {
        if (setIdx != -1 && setIdx >= 0 && setIdx < playSpeeds.Length) {
            currentPlaySpeedIdx = setIdx;
        } else {
            currentPlaySpeedIdx = Preferences.playSpeedIndex;
        }
    }
    #endregion

    #region [ 自動戰鬥 ]

    /// <summary>
    /// Reloads the cached flag from Preferences each time it is called.
    /// </summary>
    public bool GetAutoBattle() {
        currentIsAutoBattle = Preferences.isAutoBattle;

        return currentIsAutoBattle;
    }

    /// <summary>
    /// Toggles the cached flag, which GetAutoBattle or SetAutoBattle last set, and saves the
    /// result.
    /// </summary>
    public void SwitchAutoBattle() {
        this.SetAutoBattle(!currentIsAutoBattle);
    }

    /// <summary>
    /// Sets the cached flag and saves it to Preferences.
    /// </summary>
    public void SetAutoBattle(bool isAuto) {
        currentIsAutoBattle = isAuto;
        Preferences.isAutoBattle = currentIsAutoBattle;
    }

    bool currentIsAutoBattle;

    #endregion

    /// <summary>
    /// Server data for the current stage, set by SetEnterStageData and cleared by ClearDatas.
    /// </summary>
    EnterStageData enterStageData;

    /// <summary>
    /// Rotation cursors, one per list. Each always stays below its list's count because the getters
    /// wrap it to 0.
    /// </summary>
    int currentGetEnemyIdx;
    int currentGetEnemyFrontIdx;
    int currentGetEnemyBackIdx;
    int currentGetBossIdx;
    int currentGetNormalItemIdx;
    int currentGetRareItemIdx;
    int currentGetNpcItemIdx;
    int currentGetEliteIndex1;
    int currentGetEliteIndex2;
    int currentGetEliteIndex3;
    int currentGetEliteIndex4;
    int currentGetEliteIndex5;
    int currentGetEventEnemyIndex1;
    int currentGetEventEnemyIndex2;
    int currentGetEventEnemyIndex3;
    int currentGetEventEnemyIndex4;
    int currentGetEventEnemyIndex5;

    /// <summary>
    /// Copy of the card book taken at stage start, cleared by ClearDatas.
    /// </summary>
    public Dictionary<int, byte> OldCardBook = null;

    /// <summary>
    /// Item pickups and uses recorded during the stage for UpdateItemsWithServer. Each use adds an
    /// entry with amount 1.
    /// </summary>
    public List<UpdatedItemData> addItemsList = new List<UpdatedItemData>();
    public List<UpdatedItemData> delItemsList = new List<UpdatedItemData>();

    /// <summary>
    /// Serials of cards that died during the stage, with no duplicates, sent by ExitStage.
    /// </summary>
    public List<int> deathCards = new List<int>();
    /// <summary>
    /// Dictionary indices of enemies first met during the stage, sent by ExitStage or GiveUpStage.
    /// </summary>
    public List<int> MeetEnemies = new List<int>();
    /// <summary>
    /// Starts at 3 and is sent as the clear rank. ReduceCurrentStageRank lowers it, but never below
    /// 1.
    /// </summary>
    private byte currentStageRank = 3;
}
