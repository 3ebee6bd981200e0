/*
 * Holds one player's client-side state and derives time-dependent values from it on every read.
 * Stamina, exploration points and skill points are stored as refill timestamps and recomputed
 * against DataStore.serverTime. Daily counters return their stored value only while their update
 * time falls on the same calendar date as the server time. Items, cards and ships live in
 * dictionaries keyed by serial or index. GetItemInfo, GetItemInfoByID and GetCardInfo return
 * clones, while GetRealItemInfo and GetRealCardInfo return the stored objects. Team holds card
 * serials that drive the fighting-point totals and the stat recalculations, and setting ActiveShip
 * recalculates team ship values before raising onShipChanged.
 */
#define ENABLE_LOG

using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerInfo
{
    #region 基本屬性

    /// <summary>
    /// 伺服器提供的唯一 ID 值
    /// </summary>
    public string accountID { get; private set; }

    /// <summary>
    /// 角色的名稱
    /// </summary>
    public string Name { get; private set; }

    // 0:male, 1:female
    public byte Gender { get; private set; }

    /// <summary>
    /// 角色等級
    /// </summary>
    public uint Level { get; private set; }

    /// <summary>
    /// 經驗值
    /// </summary>
    public uint Exp { get; private set; }

    /// <summary>
    /// 角色體力
    /// </summary>
    public uint SP
    {
        // Counts only fully recovered points. Each whole recoverTime still left in apRefillSeconds
        // removes one point, and a partial remainder removes one more. Example: MaxSP 50,
        // recoverTime 300 and 650 left gives 650/300 = 2, so 48; the remainder of 50 makes it 47.
        // BonusAP is added after that, so it can raise the result above MaxSP.
        get
        {
            long recoverTime = DataStore.serverConfig.ApRecoverTime;
            int sp = (int)MaxSP;
            long remainTime = apRefillSeconds;
            if (remainTime > 0)
            {
                sp -= (int)(apRefillSeconds / recoverTime);
                if (remainTime % recoverTime != 0)
                {
                    sp--;
                    if (sp < 0)
                        sp = 0;
                }
            }
            return (uint)sp + BonusAP;                // 加計無上限的額外行動力
        }
    }
    /// <summary>
    /// 最大容許體力
    /// </summary>
    public uint MaxSP
    {
        // The stamina cap comes from the base data row for the current Level, and is 0 when
        // DataStore has no row for that level.
        get
        {
            PlayerBaseData bd = DataStore.GetPlayerBaseData(Level);
            return (bd != null) ? bd.StaminaMax : 0;
        }
    }

    /// <summary>
    /// Absolute server time at which stamina is fully refilled. It is compared with
    /// DataStore.serverTime, so both must use the same time unit.
    /// </summary>
    public long APRefillTime;
    public long apRefillSeconds
    {
        // Time still left until APRefillTime, clamped to 0 once that moment has passed, so SP
        // treats a past refill time as a full bar.
        get
        {
            long remainSec = APRefillTime - DataStore.serverTime;
            if (remainSec > 0) return remainSec;
            return 0;
        }
    }

    public RecoverTimeInfo RecoverTimes = new RecoverTimeInfo();

    public long equipUpdateTime;
    public int EquipUpdateSeconds
    {
        // Same clamp-at-zero countdown as apRefillSeconds, narrowed to int, measured against
        // equipUpdateTime; TavernUpdateSeconds below does the same for tavernUpdateTime.
        get
        {
            int first = (int)(equipUpdateTime - DataStore.serverTime);
            if (first > 0) return first;
            return 0;
        }
    }
    public long tavernUpdateTime;
    public int TavernUpdateSeconds
    {
        get
        {
            int first = (int)(tavernUpdateTime - DataStore.serverTime);
            if (first > 0) return first;
            return 0;
        }
    }
    public uint SkillPoint
    {
        // Same derivation as SP, but with MaxSkillPoint and SkillPointRecoverTime read from
        // constant table entries and no bonus term. Example: max 10, recover time 60 and 130 left
        // gives 130/60 = 2, so 8; the remainder of 10 makes it 7.
        get
        {
            uint skillPoint = MaxSkillPoint;
            long recoverTime = SkillPointRecoverTime;
            long remainTime = SkillPointRefillSeconds;
            if (remainTime > 0)
            {
                skillPoint -= (uint)(SkillPointRefillSeconds / recoverTime);
                if (remainTime % recoverTime != 0)
                {
                    skillPoint--;
                    if (skillPoint < 0)
                        skillPoint = 0;
                }
            }
            return skillPoint;
        }
    }
    /// <summary>
    /// Both this value and MaxSkillPoint are read from the constant table on every access, so a
    /// table change applies from the next read on.
    /// </summary>
    public long SkillPointRecoverTime
    {
        get
        {
            return DataStore.GetConstantTabData(82);
        }
    }
    public uint MaxSkillPoint
    {
        get
        {
            return (uint)DataStore.GetConstantTabData(81);
        }
    }
    public long SkillPointRefillSeconds
    {
        get
        {
            long remainSec = SkillPTRefillTime - DataStore.serverTime;
            if (remainSec > 0) return remainSec;
            return 0;
        }
    }

    /// <summary>
    /// Absolute refill time for skill points; SkillPointRefillSeconds counts down to it and clamps
    /// at 0.
    /// </summary>
    public long SkillPTRefillTime { get; set; }

    /// <summary>
    /// Absolute refill time for exploration points, read through epRefillSeconds by ExploreAP.
    /// </summary>
    public long EPRefillTime { get; set; }
    public long epRefillSeconds
    {
        get
        {
            long remainSec = EPRefillTime - DataStore.serverTime;
            if (remainSec > 0) return remainSec;
            return 0;
        }
    }
    public uint MaxEP
    {
        get
        {
            PlayerBaseData bd = DataStore.GetPlayerBaseData(Level);
            return (bd != null) ? bd.EpMax : 0;
        }
    }
    public int ExploreAP
    {
        // Follows the SP rule. MaxEP loses one point per whole ExploreApRecoverTime remaining and
        // one more for a partial remainder, floored at 0 in that branch. BonusEP is then added
        // with no cap.
        get
        {
            int r = (int)MaxEP;
            long recoverTime = DataStore.serverConfig.ExploreApRecoverTime;
            long remainTime = epRefillSeconds;
            if (remainTime > 0)
            {
                r -= (int)(remainTime / recoverTime);
                if (remainTime % recoverTime != 0)
                {
                    r--;
                    if (r < 0) r = 0;
                }
            }
            r += (int)BonusEP;
            return r;
        }
    }

    public ExploreStage Explore = new ExploreStage();
    /// <summary>
    /// Stage IDs that saveExploreRemind writes to Preferences as a JSON array and loadExploreRemind
    /// reads back.
    /// </summary>
    public List<int> RemindExplore = new List<int>();

    public bool CheckExploreStageOpen(long StageTime)
    {
        // A stage stays open through StageTime + 43200 inclusive, measured in the same units as
        // DataStore.serverTime.
        if (DataStore.serverTime <= StageTime + 43200)
            return true;
        else
            return false;
    }
    public void saveExploreRemind()
    {
        // Serializes the whole list, replacing any value saved earlier.
        string sm = MiniJSON.Json.Serialize(RemindExplore);
        Preferences.exploreRemind = sm;
    }
    public void loadExploreRemind()
    {
        string dm = Preferences.exploreRemind;
        // An empty preference leaves the current list untouched, so the initializer's empty list
        // survives a first run.
        if (string.Empty != dm)
        {
            object obj = MiniJSON.Json.Deserialize(dm);
            RemindExplore = Util.toList<int>(obj as List<object>);
            // When the stored text does not convert to a list, an empty list replaces the null, so
            // later Add calls on RemindExplore keep working.
            if (RemindExplore == null)
                RemindExplore = new List<int>();
        }
    }
    public int PVPRemainTimes
    {
        get
        {
            int ConstantPVPMaxTimes = DataStore.GetConstantTabData(30);
            // Daily reset on read. A stored count at or below the constant-table maximum reads as
            // that maximum when PVPRemainTimeUpdateTime is on another date than today, while
            // counts above the maximum are returned as stored. Example: maximum 5, stored 2,
            // updated yesterday gives 5; stored 7 gives 7 on any date.
            if (pvpRemainTimes <= ConstantPVPMaxTimes)
            {
                if (Util.longToDateTime(DataStore.serverTime).Date != Util.longToDateTime(DataStore.player.PVPRemainTimeUpdateTime).Date)
                {
                    return ConstantPVPMaxTimes;
                }
            }
            return pvpRemainTimes;
        }
        // Stores the raw count; the daily reset is applied only by the getter, never written back.
        set
        {
            pvpRemainTimes = value;
        }
    }
    public long nextUpdateTime;
    public int pvpRemainTimes;
    public int Score
    {
        get
        {
            // The score counts only on the date of scoreUpdateTime. On any other date the getter
            // reports 0, while the field keeps its old value until the setter overwrites it.
            DateTime scoreUpdateTimeDate = Util.longToDateTime(scoreUpdateTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            if (scoreUpdateTimeDate.Date == serverTimeDate.Date)
                return score;
            else
                return 0;
        }
        set
        {
            score = value;
        }
    }
    public int ExploreChargeCount;
    public int Crystal
    {
        get
        {
            // Same daily rule as Score, keyed by CrystalUpdateTime.
            DateTime Time = Util.longToDateTime(CrystalUpdateTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            if (Time.Date == serverTimeDate.Date)
                return crystal;
            else
                return 0;
        }
        set
        {
            crystal = value;
        }
    }

    public long CrystalUpdateTime;


    /// <summary>
    /// Extra points that SP and ExploreAP add on top of the regenerated amount, outside the MaxSP
    /// and MaxEP caps.
    /// </summary>
    public uint BonusAP;
    public uint BonusEP;

    // 多少額外金幣
    public uint GameCoin;

    // 多少星光幣可用
    public uint StoreCoin;
    public uint PirateCoin;
    public uint PVPCoin;
    public uint InfiBTCoin;

    #endregion

    //雇用ポイント数
    public int BeMercenaryCount;
    //海盜幣領取次數
    public int GotMercenaryPirateCoin;
    private int score;
    public long scoreUpdateTime;
    public int Prestige;
    public int GotLastFinalRankPresentTime;
    public int LastFinalRank;
    public long LastFinalRankUpdateTime;
    public PvpPlayerRank selfdataTmp;

    //-------------------------------------------//
    // 精英角逐戰

    /// <summary>
    /// 挑戦回数チャージ数
    /// </summary>
    public int PvpChargeCount;
    /// <summary>
    /// 精英角逐戦リメインタイム情報更新時間
    /// </summary>
    public long PVPRemainTimeUpdateTime;
    /// <summary>
    /// 体力10チャージ回数
    /// </summary>
    public int EnergyChargeCount;
    private int crystal;
    #region コインショップ

    public Dictionary<int, CoinShopTimesInfo> CoinShopTimes = new Dictionary<int, CoinShopTimesInfo>();

    #endregion

    #region KF
    /// <summary>
    /// 無限回廊クリア回数
    /// </summary>
    private int infiniteBattleTopFloor;
    /// <summary>
    /// 無限回廊クリア回数情報更新時間
    /// </summary>
    public long InfiniteBattleTopFloorUpdateTime;
    public int InfiniteBattleTopFloor
    {
        get
        {
            // Same same-date check as Score, so the top floor reads as 0 on a new day until it is
            // set again.
            DateTime updateTimeDate = Util.longToDateTime(InfiniteBattleTopFloorUpdateTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            if (updateTimeDate.Date == serverTimeDate.Date)
                return infiniteBattleTopFloor;
            else
                return 0;
        }
        set
        {
            infiniteBattleTopFloor = value;
        }
    }
    /// <summary>
    /// 無限回廊復活可能回数
    /// </summary>
    private int infiniteBattleRemainContines;
    /// <summary>
    /// 無限回廊復活可能回数情報更新時間
    /// </summary>
    public long InfiniteBattleRemainContinesUpdateTime;
    public int InfiniteBattleRemainContines
    {
        get
        {
            DateTime updateTimeDate = Util.longToDateTime(InfiniteBattleRemainContinesUpdateTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            // On a stale date the getter returns the constant-table value from entry 36 instead of
            // 0, and does not write it into the field.
            if (updateTimeDate.Date == serverTimeDate.Date)
                return infiniteBattleRemainContines;
            else
                return DataStore.GetConstantTabData(36);
        }
        set
        {
            infiniteBattleRemainContines = value;
        }
    }
    public int BuyRebornTimes;
    /// <summary>
    /// 無限回廊占卜回数
    /// </summary>
    public uint DrawTimes;
    /// <summary>
    /// 本日初回占卜
    /// </summary>
    public bool FirstDrawCard;

    /// <summary>
    /// 参加記録(KF分)報酬領取情報
    /// </summary>
    public List<int> GotRankQualifications = new List<int>();

    /// <summary>
    /// ランキング報酬受領情報リスト
    /// </summary>
    public List<int> GotRankPresents = new List<int>();

    /// <summary>
    /// 領取[Of_Faith]數值報酬次數，數字代表第幾階段的領取信仰數值的次數。
    /// </summary>
    public Dictionary<int, long> PVPGotDailyPresents = new Dictionary<int, long>();


    #endregion KF

    #region 無限回廊數值加成

    private TrialBuffEffect trialBuffEffect = new TrialBuffEffect();
    public TrialBuffEffect InfiniteBattleBuffEffect
    {
        get
        {
            // On a new day the getter zeroes HP, INT, AGI and STR on the stored object itself and
            // returns that same instance, so any holder of the reference sees the reset.
            // updateTime is left as it was, so the zeroing repeats on each read until a new effect
            // is assigned.
            DateTime ClearUpdateTimeDate = Util.longToDateTime(trialBuffEffect.updateTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            if (ClearUpdateTimeDate.Date == serverTimeDate.Date)
                return trialBuffEffect;
            else
            {
                trialBuffEffect.HP = 0;
                trialBuffEffect.INT = 0;
                trialBuffEffect.AGI = 0;
                trialBuffEffect.STR = 0;
                return trialBuffEffect;
            }
        }
        set
        {
            trialBuffEffect = value;
        }
    }

    #endregion 無限回廊數值加成

    #region 無限回廊報酬
    public UpdatedItemData InfiniteBattleExtraReward = new UpdatedItemData();

    public UpdatedItemData[] InfiniteBattleRewards = new UpdatedItemData[3];
    #endregion

    #region 無限回廊最遠紀錄
    /// <summary>
    /// Key:難度
    /// Value:最遠層數
    /// </summary>
    public Dictionary<int, int> InfiniteBattleTopRecordsForever = new Dictionary<int, int>();
    #endregion 無限回廊最遠紀錄

    #region キャラクタ

    /// <summary>
    /// 目前所選取的 Ship info
    /// </summary>
    private int m_CurrentShipID = -1;

    /// <summary>
    /// player 所擁有的道具
    /// </summary>
    private Dictionary<int, ItemInfo> mItems = new Dictionary<int, ItemInfo>();
    public Dictionary<int, ItemInfo> Items
    {
        get { return mItems; }
        set { mItems = value; }
    }

    #endregion キャラクタ

    /// <summary>
    /// 指定された商品購入回数
    /// </summary>
    public Dictionary<int, int> PurchaseProducts = new Dictionary<int, int>();

    /// <summary>
    /// 充值過的金額
    /// </summary>
    public int TotalCharge { get; set; }

    public int VIPLv
    {
        // Recomputed from TotalCharge on every read; no VIP level is stored.
        get 
        {
            return DataStore.GetVIPLv(TotalCharge);
        }
    }

    #region カード

    // key:serial
    private Dictionary<int, CardInfo> mCards = new Dictionary<int, CardInfo>();
    public System.Collections.Generic.Dictionary<int, CardInfo> Cards
    {
        get { return mCards; }
        set { mCards = value; }
    }
    #endregion

    public int GetPuchaseProductNum(int shopInfo)
    {
        // A product with no entry counts as zero purchases.
        if (PurchaseProducts.ContainsKey(shopInfo))
            return PurchaseProducts[shopInfo];
        else
            return 0;
    }
    public bool CheckPurchaseProducts(int idx, int limitPurchaseAmount)
    {
        // A purchase is allowed when there is no limit (0), when there is no record yet, or when
        // the record is still below the limit. Example: limit 3 and 2 bought gives true; 3 bought
        // gives false.
        if (limitPurchaseAmount == 0)//沒有購買上限
            return true;
        if (!PurchaseProducts.ContainsKey(idx))//沒有購買記錄，可買
            return true;
        if (PurchaseProducts[idx] < limitPurchaseAmount)//共同限制小於限制數，可買
            return true;

        return false;
    }
    private Dictionary<int, CardSharedData> mCardSharedDatas = new Dictionary<int, CardSharedData>();
    public Dictionary<int, CardSharedData> CardSharedDatas
    {
        get { return mCardSharedDatas; }
        set { mCardSharedDatas = value; }
    }
    public CardSharedData GetRealCardSharedData(int seriesID)
    {
        // Series ID 0 skips the lookup and returns null.
        if (seriesID == 0)
            return null;
        CardSharedData data;
        if (mCardSharedDatas.TryGetValue(seriesID, out data))
        {
            return data;
        }
        return null;
    }
    public void AddCardShardData(CardSharedData data)
    {
        // Dictionary.Add throws when the series ID is already present, so callers must delete or
        // check first.
        mCardSharedDatas.Add(data.CardSeriesID, data);
    }
    public void DelCardShardData(int CardSeriesID)
    {
        // Non-positive series IDs are ignored.
        if (CardSeriesID > 0)
        {
            mCardSharedDatas.Remove(CardSeriesID);
        }
    }
    public int[] GetCardSkillLv(int baseCardID)
    {
        // Base ID 0 gets four levels of 0. An unknown ID, or data without SkillLevels, gets four
        // levels of 1 instead.
        if (baseCardID == 0)
        {
            return new int[4];
        }
        CardSharedData data;
        mCardSharedDatas.TryGetValue(baseCardID, out data);
        if (data != null && data.SkillLevels != null)
        {
            // Array.Clone hands back a new array, so callers may change it without altering the
            // stored levels.
            return data.SkillLevels.Clone() as int[];
        }
        else
        {
            int[] skillLevels = new int[4];
            for (int i = 0; i < skillLevels.Length; ++i)
                skillLevels[i] = 1;
            return skillLevels;
        }
    }

    #region 活动管理

    #region 日常活动
    //您的当日充值累计总和
    public int ActivityDailyChargeNum
    {
        get;
        set;
    }
    //您的累计充值总和最后更新日期
    public long ActivityDailyChargeLastUpdateTime
    {
        get;
        set;
    }
    #endregion

    #region 累积登入
    Dictionary<int, ActivityAccDayData> mAccumulationDays = new Dictionary<int, ActivityAccDayData>();
    public Dictionary<int, ActivityAccDayData> AccumulationDays
    {
        get { return mAccumulationDays; }
        set { mAccumulationDays = value; }
    }
    #endregion

    #region 限时促销
    Dictionary<int, Dictionary<int, LimitedSaleInfo>> mLimitedSaleNum = new Dictionary<int, Dictionary<int, LimitedSaleInfo>>();
    public Dictionary<int, Dictionary<int, LimitedSaleInfo>> LimitedSaleExchangeNum
    {
        get { return mLimitedSaleNum; }
        set { mLimitedSaleNum = value; }
    }
    #endregion

    #region 累积充值
    Dictionary<int, ActivityAccChargeData> mAccumulationChargeNum = new Dictionary<int, ActivityAccChargeData>();
    public Dictionary<int, ActivityAccChargeData> AccumulationChargeNum
    {
        get { return mAccumulationChargeNum; }
        set { mAccumulationChargeNum = value; }
    }
    #endregion

    #region 累积充幅度
    Dictionary<int, ChargeAmountData> mChargeAmount = new Dictionary<int, ChargeAmountData>();
    public Dictionary<int, ChargeAmountData> ChargeAmount
    {
        get { return mChargeAmount; }
        set { mChargeAmount = value; }
    }
    #endregion

    #region 累积消耗
    /// <summary>
    /// 记录玩家累积消耗的活动
    /// int id : 活动ID
    /// ActivityAccConsumeData AACD : 活动累计总消费的当前状态
    /// </summary>
    public Dictionary<int, ActivityAccConsumeData> mAccumulationConsumeNum = new Dictionary<int, ActivityAccConsumeData>();
    public Dictionary<int, ActivityAccConsumeData> AccumulationConsumeNum
    {
        get { return mAccumulationConsumeNum; }
        set { mAccumulationConsumeNum = value; }
    }
    #endregion

    #region 累积登入
    /// <summary>
    /// 记录玩家累积登入的活动
    /// int id : 活动ID
    /// ActivityAccLoginData AALID : 活动累计登入的当前状态
    /// </summary>
    Dictionary<int, ActivityAccLoginData> mAccumulationLoginNum = new Dictionary<int, ActivityAccLoginData>();
    public Dictionary<int, ActivityAccLoginData> AccumulationLoginNum
    {
        get { return mAccumulationLoginNum; }
        set { mAccumulationLoginNum = value; }
    }
    #endregion
    #endregion

    public Dictionary<int, ProgressRewardUnit> ProgressReward = new Dictionary<int, ProgressRewardUnit>();
    public Dictionary<int, MissionRewrdUnit> MissionReward = new Dictionary<int, MissionRewrdUnit>();

    #region 新人教學

    public System.Collections.Generic.List<int> ignoreNewbieSteps = new System.Collections.Generic.List<int>();

    private int _newbie;
    public int newbie
    {
        get { return _newbie; }
        set { _newbie = value; }
    }
    public bool HadNewbieFirstBattle { get; set; }
    public bool HadFirstCharge
    {
        // Derived from TotalCharge, so it turns true as soon as any charge is recorded and is
        // never stored separately.
        get { return TotalCharge > 0; }

    }

    public System.Collections.Generic.List<int> specialLocks = new System.Collections.Generic.List<int>();

    #endregion

    #region Friend

    /// <summary>
    /// 依排序記錄聯絡人
    /// </summary>
    private List<MercenaryData> m_FriendDatas = new List<MercenaryData>();
    public List<MercenaryData> FriendDatas
    {
        get { return m_FriendDatas; }
        set { m_FriendDatas = value; }
    }

    #endregion

    #region Quest

    private Dictionary<int, QuestInfo> _questHistory = new Dictionary<int, QuestInfo>();

    public Dictionary<int, QuestInfo> questHistory
    {
        get { return _questHistory; }
        set { _questHistory = value; }
    }

    public void AddQuestInfo(QuestInfo data)
    {
        // The first entry for an ID wins, and later data with the same ID is ignored. Replacing an
        // entry needs DelQuestInfo first.
        if (!_questHistory.ContainsKey(data.ID))
        {
            _questHistory.Add(data.ID, data);
        }
    }

    public void DelQuestInfo(int id)
    {
        _questHistory.Remove(id);
    }

    public QuestInfo GetQuestInfo(int id)
    {
        QuestInfo info = null;
        // info stays null when the ID is absent, so callers get null.
        _questHistory.TryGetValue(id, out info);
        return info;
    }

    public void QuestClear(int id)
    {
        // Reaches every owned card through the stored objects, not clones, so StageCleared acts on
        // the inventory itself.
        foreach (KeyValuePair<int, CardInfo> mCard in Cards)
        {
            mCard.Value.StageCleared(id);
        }
    }
    #endregion

    #region 海盜船屋 取得道具時間

    public int LastClearTagNum;  //收到推播時通知玩家
    public int LastClearTagIdx;  //集色binary值
    public long LastGotShipItemTime;
    public DateTime LastGotShipItemDateTime
    {
        get
        {
            return Util.longToDateTime(LastGotShipItemTime);
        }
    }
    public long LastGotChickenTime;

    #endregion

    #region 主線任務 & 專屬任務完成狀態

    public bool HadClearedStage(int id)
    {
        QuestInfo info = null;

        _questHistory.TryGetValue(id, out info);

        // A missing quest, and any state other than CLEARED, counts as not cleared.
        if (info != null && info.state == eQUEST_STATE.CLEARED)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region 特別關卡

    private List<PlayerSpecialStageData> m_SpecialStageList = new List<PlayerSpecialStageData>();

    public List<PlayerSpecialStageData> SpecialStage
    {
        get { return m_SpecialStageList; }
        set { m_SpecialStageList = value; }
    }

    public void AddSpecialStage(PlayerSpecialStageData data)
    {
        // Duplicates are judged by List.Contains, that is by the element type's Equals.
        if (!m_SpecialStageList.Contains(data))
        {
            m_SpecialStageList.Add(data);
        }
    }

    public PlayerSpecialStageData GetSpecialStage(int stageID)
    {
        // Returns the first entry whose stage matches, or null when none does.
        return m_SpecialStageList.Find(t => t.stage == stageID);
    }

    #endregion

    #region 圖鑑

    public Dictionary<int, byte> CardBook = new Dictionary<int, byte>();
    public List<uint> CardBookReward = new List<uint>();

    public IllustrationKind GetCardBookKind(int cardID)
    {
        if (CardBook.ContainsKey(cardID))
        {
            // The kind is stored as a byte and turned back into the enum by parsing its decimal
            // string with Enum.Parse. A card with no entry reads as Never.
            return (IllustrationKind)Enum.Parse(typeof(IllustrationKind), CardBook[cardID].ToString());
        }
        return IllustrationKind.Never;
    }

    public void UpdateCardBook(int cardID, IllustrationKind kind)
    {
        // Never is not accepted as a new kind; the call is logged and nothing changes.
        if (kind == IllustrationKind.Never)
        {
            Util.LogError("UpdateCardBook kind[Never] is Error:" + cardID);
            return;
        }
        IllustrationKind oldKind = GetCardBookKind(cardID);
        // Only two cases write. An absent card is added with the new kind, and a Meet card is
        // overwritten with it. Any other stored kind is left unchanged whatever kind is passed.
        switch (oldKind)
        {
            case IllustrationKind.Never:
                CardBook.Add(cardID, (byte)kind);
                break;
            case IllustrationKind.Meet:
                CardBook[cardID] = (byte)kind;
                break;
        }
    }

    public uint GetAllPointNum()
    {
        uint point = 0;
        // Sums DictionaryPoint over the whole card catalogue, counting only cards the book marks
        // as Own. It reads the book through DataStore.player rather than this.
        foreach (KeyValuePair<int, CardData> kvp in DataStore.cardData)
        {
            IllustrationKind kind = DataStore.player.GetCardBookKind(kvp.Value.ID);
            if (kind == IllustrationKind.Own)
            {
                point += kvp.Value.DictionaryPoint;
            }
        }
        return point;
    }

    public bool CheckHadGotCardBookReward(uint point)
    {
        if (CardBookReward.Contains(point))
            return true;
        return false;
    }

    public Dictionary<int, byte> GetCardBookClone()
    {
        // Builds a new dictionary with the same entries. The values are bytes, so edits to the
        // clone never reach CardBook.
        Dictionary<int, byte> clone = new Dictionary<int, byte>();
        foreach (KeyValuePair<int, byte> kvp in CardBook)
        {
            clone.Add(kvp.Key, kvp.Value);
        }
        return clone;
    }

    #endregion

    #region Monthcard
    public MonthCardData SmallMonthCardInfo { get; set; }
    public MonthCardData HugeMonthCardInfo { get; set; }

    /// <summary>
    /// 是否有小月卡
    /// </summary>
    public bool hasSmallMonthCard
    {
        get
        {
            // Missing card data counts as no card. Otherwise the card stays active up to and
            // including the moment of expireTime; the huge card below follows the same rule.
            if (SmallMonthCardInfo == null)
                return false;
            return SmallMonthCardInfo.expireTime >= DataStore.serverTime;
        }
    }

    /// <summary>
    /// 是否有大月卡
    /// </summary>
    public bool hasHugeMonthCard
    {
        get
        {
            if (HugeMonthCardInfo == null)
                return false;
            return HugeMonthCardInfo.expireTime >= DataStore.serverTime;
        }
    }
    #endregion

    #region 有效期獎勵時間與升級領取
    public int[] LevelReward;
    public bool CheckHadGotLevelReward(int lv)
    {
        // A null array means no level reward is recorded; otherwise a linear search looks for lv.
        if (LevelReward == null)
            return false;

        for (int i = 0; i < LevelReward.Length; ++i)
        {
            if (LevelReward[i] == lv) return true;
        }
        return false;
    }

    #region 小海賊乾杯： 每日登入海賊船屋限時活動

    public int InviteCodeNum;
    public bool EnterInviteCode;
    public int DailyLoginNum;
    public DailyRewardData DailyReward;

    public List<int> inviteCodeReward = new List<int>();
    public bool CheckGotLoginReward()
    {
        DateTime ServerTime = Util.longToDateTime(DataStore.serverTime);
        // Compares the stored day of the year with today's, reading DailyReward through
        // DataStore.player.
        return DataStore.player.DailyReward.LastGain == ServerTime.DayOfYear;
    }
    #endregion

    #region 陣型

    /// <summary>
    /// 戦鬥配置情報
    /// </summary>
    public int[] Team = new int[6];

    public int[] BattlePos;
    #endregion
    #endregion

    #region 主线

    public int ClearMainStageID
    {
        get { return clearMainStageID; }
        set { clearMainStageID = value; }
    }

    private int clearMainStageID;

    public List<int> GotQuestClearClearPresents = new List<int>();
    public List<int> GotPerfectQuestClearClearPresents = new List<int>();

    #endregion

    #region 推荐促销

    public RecommendSaleInfo RecommendSaleEvent;

    private List<RecommendSaleInfo> mRecommendSaleList = new List<RecommendSaleInfo>();
    public List<RecommendSaleInfo> RecommendSaleList
    {
        get { return mRecommendSaleList; }
        set { mRecommendSaleList = value; }
    }

    /// <summary>
    /// 回傳true表示時間到::false表示時間還沒到
    /// </summary>
    /// <param name="setData"></param>
    /// <param name="span"></param>
    /// <returns></returns>
    public bool CheckRecommendTimeUp(RecommendSaleInfo setData, out TimeSpan span)
    {
        span = new TimeSpan();

        DateTime ServerTime = new DateTime();
        ServerTime = Util.longToDateTime(DataStore.serverTime);
        // span is assigned in every case, so after expiry callers receive a negative span along
        // with true.
        span = setData.GetEndTime().Subtract(ServerTime);
        if (span.TotalSeconds <= 0)//下五秒打開時可能剩0.1521秒，這樣span.Days=0無法deActive按超時處理
        {
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Adds the experience, then levels up while the current level's requirement is met,
    /// subtracting that requirement each time. The recursive call with 0 repeats the check at the
    /// new level. Example: level 1 needs 100 and level 2 needs 200, so Exp 50 plus 300 gives 350,
    /// then level 2 with 250, then level 3 with 50. It stops when DataStore has no row for the
    /// level.
    /// </summary>
    public void AddPlayerExp(uint addexp)
    {
        Exp += addexp;

        PlayerBaseData bd = DataStore.GetPlayerBaseData(Level);
        if (bd != null && bd.ExpRequired <= Exp)
        {
            Level = Level + 1;    //升級
            Exp -= bd.ExpRequired;

            AddPlayerExp(0);
        }
    }
    public uint GetNextLvExp()
    {
        PlayerBaseData bd = DataStore.GetPlayerBaseData(Level);
        if (bd != null)
        {
            return bd.ExpRequired;
        }
        return 0;
    }
    public uint GetCurTotalExp()
    {
        // Cumulative experience: DataStore's total for reaching Level plus the progress made
        // within it.
        return Exp + DataStore.GetCurLvTotalExp(Level);
    }
    public uint GetCurNextTotalExp()
    {
        // Cumulative experience at which the next level is reached. With no base data row the
        // next-level part is 0.
        return GetNextLvExp() + DataStore.GetCurLvTotalExp(Level);
    }

    #region 遊戲幣

    public void AddGameCoin(uint addcoin)
    {
        // Clamps instead of wrapping, using uint.MaxValue - GameCoin as the room left. Example:
        // GameCoin at uint.MaxValue - 10 plus 25 adds only 10.
        uint remainAdd = uint.MaxValue - GameCoin;//剩下可加多少
        if (addcoin > remainAdd)
        {
            addcoin = remainAdd;
        }
        GameCoin += addcoin;
    }
    public void MinusGameCoin(uint coin)
    {
        // Taking away at least the whole balance leaves 0 instead of wrapping around the unsigned
        // value; MinusPirateCoin uses the same rule.
        if (GameCoin <= coin)
        {
            GameCoin = 0;
        }
        else
        {
            GameCoin -= coin;
        }
    }
    public void MinusPirateCoin(uint coin)
    {
        if (PirateCoin <= coin)
        {
            PirateCoin = 0;
        }
        else
        {
            PirateCoin -= coin;
        }
    }
    #endregion

    public int GetItemNum(int ID)
    {
        int returnm = 0;
        // Sums Num over every stack with this item ID, because AddItem spreads large counts across
        // several serials.
        foreach (System.Collections.Generic.KeyValuePair<int, ItemInfo> kvp in mItems)
        {
            if (kvp.Value.ID == ID)
            {
                returnm += kvp.Value.Num;
            }
        }
        return returnm;
    }

    /// <summary>
    /// 取得 道具 資訊
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public ItemInfo GetItemInfo(int serial)
    {
        if (serial == -1)
            return null;
        ItemInfo info;
        if (mItems.TryGetValue(serial, out info))
        {
            // Returns a clone, so edits do not reach the inventory; GetRealItemInfo gives the
            // stored item.
            return info.clone();
        }
        return null;
    }
    public ItemInfo GetItemInfoByID(int itemID)
    {
        if (itemID == -1)
            return null;

        // Returns a clone of the first matching stack in dictionary order, not a total across
        // stacks.
        foreach (var info in mItems)
        {
            if (info.Value.ID == itemID)
            {
                return info.Value.clone();
            }
        }
        return null;
    }


    /// <summary>
    /// 為了效果查詢速度快提供的方法
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public ItemInfo GetRealItemInfo(int serial)
    {
        if (serial == -1)
        {
            return null;
        }
        ItemInfo info;
        if (mItems.TryGetValue(serial, out info))
        {
            // Returns the stored object, not a clone, so changes here change the inventory
            // directly.
            return info;
        }
        return null;
    }

    /// <summary>
    /// 取得目前最大的道具 serial
    /// </summary>
    /// <returns></returns>
    public int GetNewItemIndex()
    {
        // Finds the lowest unused serial counting up from 1, so freed serials are reused. Example:
        // serials 1, 2 and 4 in use gives 3.
        int index = 1;    // 0 保留不使用
        for (; ; ++index)
        {
            if (!mItems.ContainsKey(index))
                break;
        }
        return index;
    }
    /// <summary>
    /// 取得道具資料
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    private ItemInfo CreateNewItemInfo(int id, int num)
    {
        ItemInfo info = new ItemInfo();
        // The serial stays free only until something is added. AddItem therefore puts each new
        // stack into mItems before creating the next; without that, two stacks would get the same
        // serial.
        info.Serial = GetNewItemIndex();
        info.ID = id;
        info.Num = num;
        return info;
    }

    public void AddItem(int ID, int Num)
    {
        // First tops up existing stacks of this ID to 255 each, in dictionary order, and returns
        // as soon as the whole amount fits.
        foreach (var kvp in mItems)
        {
            if (kvp.Value.ID == ID && kvp.Value.Num < 255)
            {
                int worhyNum = 255 - kvp.Value.Num;
                if (worhyNum >= Num)
                {
                    kvp.Value.Num += Num;
                    return;
                }
                else
                {
                    kvp.Value.Num += worhyNum;
                    Num -= worhyNum;
                }
            }
        }

        // What is left becomes new stacks of at most 255 each. Example: one stack at 250 and Num
        // 300 puts 5 into it, then creates new stacks of 255 and 40.
        while (Num > 0)
        {
            int AddCount = Math.Min(Num, 255);
            ItemInfo info = CreateNewItemInfo(ID, AddCount);
            mItems.Add(info.Serial, info);
            Num -= AddCount;
        }
    }

    public void AddItem(ItemInfo newItem)
    {
        // When the serial already exists the call is only logged; the stored item is kept and
        // newItem is not added.
        if (mItems.ContainsKey(newItem.Serial))
        {
            UnityEngine.Debug.Log("PlayerInfo AddItem error, key had existed, serial=" + newItem.Serial + " ID=" + newItem.ID);
        }
        else
        {
            mItems.Add(newItem.Serial, newItem);
        }
    }

    /// <summary>
    /// Returns false without changes when the serial is missing or holds fewer than count. An exact
    /// count removes the entry rather than leaving an empty stack.
    /// </summary>
    public bool DelItem(int serial, int count = -1)
    {
        if (count == -1)    // 沒指定回傳數量就回傳全部
        {
            return mItems.Remove(serial);
        }

        ItemInfo item = null;
        if (!mItems.TryGetValue(serial, out item) || item == null)    // 找不到指定的道具
        {
            return false;
        }

        if (item.Num < count)
        {
            return false;
        }
        else if (item.Num > count)
        {
            item.Num -= count;
            return true;
        }
        else
        {
            return mItems.Remove(serial);
        }
    }

    public bool DelItemByID(int id, int count)
    {
        List<int> WantDelList = new List<int>();
        bool isFinish = false;
        // Consumes count across stacks of this ID in dictionary order. A larger stack is reduced
        // and ends the search, while a stack used up whole is queued for removal.
        foreach (KeyValuePair<int, ItemInfo> kvp in mItems)
        {
            if (kvp.Value.ID == id)
            {
                if (kvp.Value.Num > count)
                {
                    kvp.Value.Num -= count;
                    isFinish = true;
                    break;//結束 不用再檢查了
                }
                else
                {
                    count -= kvp.Value.Num;
                    WantDelList.Add(kvp.Key);
                    // Stops once count reaches 0. When the stacks run out first, isFinish stays
                    // false, but the queued stacks are still removed below.
                    if (count == 0)
                    {
                        isFinish = true;
                        break;//結束 不用再檢查了
                    }
                }
            }
        }

        //真正從道具列表移除
        int WantDelListCount = WantDelList.Count;
        // Removal waits until after the loop because changing mItems while enumerating it throws
        // InvalidOperationException.
        for (int i = 0; i < WantDelListCount; ++i)
        {
            mItems.Remove(WantDelList[i]);
        }

        return isFinish;
    }
    #region カード

    /// <summary>
    /// 取得 Card 資訊
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public CardInfo GetCardInfo(int serial)
    {
        CardInfo info;
        // Only positive serials are looked up; 0 and negatives return null. A found card is
        // returned as a clone.
        if (serial > 0 && mCards.TryGetValue(serial, out info))
        {
            return info.clone();
        }
        return null;
    }
    /// <summary>
    /// 為了效果查詢速度快提供的方法
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public CardInfo GetRealCardInfo(int serial)
    {
        CardInfo info;
        if (serial > 0 && mCards.TryGetValue(serial, out info))
        {
            // Returns the stored card, so changes apply to the inventory without ModifyCardInfo.
            return info;
        }
        return null;
    }

    /// <summary>
    /// 修改回傳的 Set Card 資訊
    /// </summary>
    /// <param name="serial"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public bool ModifyCardInfo(int serial, CardInfo info)
    {
        // Only replaces an existing serial and never adds one, so a card must first enter through
        // AddCard.
        if (serial == 0)
        {
            return false;
        }
        if (this.mCards.ContainsKey(serial))
        {
            mCards[serial] = info;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 增加卡片
    /// </summary>
    /// <param name="cardInfo"></param>
    public bool AddCard(CardInfo cardInfo)
    {
        // A null card or one with ID 0 is rejected. Otherwise cardInfo.clone() replaces or adds
        // the entry for its serial, so later edits to the argument are not stored.
        if (cardInfo == null || cardInfo.ID == 0)
        {
            return false;
        }
        if (this.mCards.ContainsKey(cardInfo.Serial))
        {
            this.mCards[cardInfo.Serial] = cardInfo.clone();
            return true;
        }
        this.mCards.Add(cardInfo.Serial, cardInfo.clone());
        return true;
    }

    /// <summary>
    /// 減少卡片
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public bool DelCard(int serial)
    {
        if (serial > 0)
        {
            return this.mCards.Remove(serial);
        }
        return false;
    }
    #endregion

    #region Card 守護船員
    public bool IsTeamMember(int serial)
    {
        if (serial == -1)
            return false;
        for (int i = 0; i < Team.Length; ++i)
        {
            // Slots holding 0 count as empty and never match.
            if (Team[i] != 0 && Team[i] == serial)
                return true;
        }
        return false;
    }

    public int GetMemberPos(int serial)
    {
        for (int i = 0; i < Team.Length; ++i)
        {
            // Returns the first slot that holds the serial, or -1 when none does.
            if (Team[i] != -1 && Team[i] == serial)
                return i;
        }
        return -1;
    }

    public List<CardInfo> GetTeamCards()
    {
        List<CardInfo> teamCardList = new List<CardInfo>();
        for (int i = 0; i < Team.Length; ++i)
        {
            // Collects clones in Team order through DataStore.player, skipping empty slots and
            // serials with no stored card.
            CardInfo card = DataStore.player.GetCardInfo(Team[i]);
            if (card != null)
            {
                teamCardList.Add(card);
            }
        }
        return teamCardList;
    }

    /// <summary>
    /// 計算項鍊+羈絆系統數值
    /// </summary>
    /// <param name="serial"></param>
    public void ModifyCardFriendshipEquipValue(int serial)
    {
        List<CardInfo> teamCardList = GetTeamCards();
        // card is a clone, so the recalculated values reach mCards only through ModifyCardInfo at
        // the end.
        CardInfo card = DataStore.player.GetCardInfo(serial);
        if (card == null)
        {
            return;
        }
        List<ItemInfo> items = card.GetAllEquipItems();
        // Equipment values are recalculated before friendship values, and ResetTotalValues runs
        // last, after both.
        card.ReCalculateEquipmentValues(items);
        card.ReCalculateFriendshipValues(teamCardList, items);
        card.ResetTotalValues();
        ModifyCardInfo(serial, card);
    }

    /// <summary>
    /// 計算項鍊+羈絆系統數值
    /// </summary>
    /// <param name="serial"></param>
    public void ModifyTeamFormat(int serial)
    {
        List<CardInfo> teamCardList = GetTeamCards();
        CardInfo card = DataStore.player.GetCardInfo(serial);
        if (card == null)
        {
            return;
        }
        List<ItemInfo> items = card.GetAllEquipItems();
        // Unlike ModifyCardFriendshipEquipValue, equipment values are not recalculated here, while
        // leader skill and ship values are. The result is written back with ModifyCardInfo as
        // well.
        card.ReCalculateFriendshipValues(teamCardList, items);
        card.ReCalculateLeaderSkillValues(Team, teamCardList);
        card.ResetShipValues();
        card.ResetTotalValues();
        ModifyCardInfo(serial, card);
    }

    public void ModifyTeamShipValues()
    {
        for (int i = 0; i < Team.Length; i++)
        {
            CardInfo card = null;
            // Uses the stored cards directly, so the resets need no write-back. TryGetValue leaves
            // card null for empty or unknown slots.
            Cards.TryGetValue(Team[i], out card);
            if (card != null)
            {
                card.ResetShipValues();
                card.ResetTotalValues();
            }
        }
    }
    #endregion

    #region 船艦

    /// <summary>
    /// 玩家所擁有的Ship info
    /// </summary>
    private Dictionary<int, ShipInfo> m_Ships = new Dictionary<int, ShipInfo>();
    public Dictionary<int, ShipInfo> Ships
    {
        get { return m_Ships; }
        set { m_Ships = value; }
    }

    /// <summary>
    /// 取得 Ship info
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ShipInfo GetShip(int id)
    {
        ShipInfo info;

        if (m_Ships.TryGetValue(id, out info))
        {
            return info;
        }

        return null;
    }

    public bool HasShip(int id)
    {
        return m_Ships.ContainsKey(id);
    }
    #endregion

    #region Other things

    /// <summary>
    /// 雇傭戰
    /// </summary>
    private List<MercenaryData> m_BeInvitedList = new List<MercenaryData>();
    public List<MercenaryData> BeInvitedList
    {
        get { return m_BeInvitedList; }
        set { m_BeInvitedList = value; }
    }
    #endregion

    #region Method


    public void SetCurrentShip(ShipInfo shipInfo)
    {
        // Assigning ActiveShip first recalculates team ship values and raises onShipChanged. Both
        // happen before the dictionary entry below is replaced.
        ActiveShip = shipInfo.Index;

        // Index 0 only sets the active ship to none; nothing is stored under key 0.
        if (shipInfo.Index != 0)
        {
            m_Ships[ActiveShip] = shipInfo;
        }
    }

    private ShipInfo m_EnemyShip;

    public void SetEnemyShip(ShipInfo shipInfo)
    {
        // Index 0 means there is no enemy ship.
        if (shipInfo.Index == 0)
        {
            m_EnemyShip = null;
        }
        else
        {
            m_EnemyShip = shipInfo;
        }
    }

    public ShipInfo GetCurrentShip()
    {
        // 0 means no active ship. The initial -1 falls through to GetShip, which returns null
        // unless a ship is stored under -1.
        if (ActiveShip == 0)
            return null;
        return GetShip(ActiveShip);
    }

    public ShipInfo GetEnemyShip()
    {
        return m_EnemyShip;
    }

    public int ActiveShip
    {
        get { return m_CurrentShipID; }
        set
        {
            // Every assignment, even of the same value, recalculates team ship values and raises
            // onShipChanged.
            m_CurrentShipID = value;
            ModifyTeamShipValues();
            if (onShipChanged != null)
                onShipChanged(m_CurrentShipID);
        }
    }

    public void AddShip(ShipInfo info)
    {
        // Remove followed by Add replaces any ship already stored at this index.
        if (this.m_Ships.ContainsKey(info.Index))
        {
            this.m_Ships.Remove(info.Index);
        }
        this.m_Ships.Add(info.Index, info);
    }

    public void DelShip(int index)
    {
        this.m_Ships.Remove(index);
    }

    #endregion

    #region 友情連鎖
    public void GetFormatFriendshipChat()
    {
        if (DataStore.player.Team == null)
        {
            return;
        }

        BetterList<CardInfo> cardList = new BetterList<CardInfo>();
        for (int i = 0; i < this.Team.Length; ++i)
        {
            if (this.Team[i] == 0)
            {
                continue;
            }
            // The first non-empty slot with a stored card starts the list.
            if (cardList.size == 0)
            {
                CardInfo firstCardInfo = GetCardInfo(Team[i]);
                if (firstCardInfo != null)
                {
                    cardList.Add(firstCardInfo);
                }
            }
            else
            {
                CardInfo teamCardInfo = GetCardInfo(Team[i]);
                if (teamCardInfo == null)
                {
                    continue;
                }
                // Keeps only the cards tied for the highest FriendshipPoint. An equal card joins
                // the list, a higher one restarts it, and a lower one is skipped.
                if (cardList[0].FriendshipPoint == teamCardInfo.FriendshipPoint)
                {
                    cardList.Add(teamCardInfo);
                }
                else if (cardList[0].FriendshipPoint < teamCardInfo.FriendshipPoint)
                {
                    cardList.Clear();
                    cardList.Add(teamCardInfo);
                }
            }
        }
        if (cardList.size == 0)
        {
            return;
        }
        int i1 = cardList.size - 1;
        if (i1 > 0)
        {
            i1 = Util.GetNextRand(0, i1);
        }
    }

    #endregion

    #region 雇傭兵 Method

    public void AddInvitedData(MercenaryData data)
    {
        m_BeInvitedList.Add(data);
    }

    public void DelInvitedData(MercenaryData data)
    {
        m_BeInvitedList.Remove(data);
    }

    public event DelegateDefine.DelegateMercenaryDataReturnVoid onAddFriend;
    public event DelegateDefine.DelegateMercenaryDataReturnVoid onDelFriend;

    public void AddFriendData(MercenaryData data)
    {
        m_FriendDatas.Add(data);
        // The event fires after the list has changed, so handlers see the new friend in
        // FriendDatas.
        if (onAddFriend != null)
        {
            onAddFriend(data);
        }
    }

    public void DelFriendData(MercenaryData data)
    {
        // onDelFriend fires even when the data was not in the list.
        m_FriendDatas.Remove(data);
        if (onDelFriend != null)
        {
            onDelFriend(data);
        }
    }

    public int GetMainPlayerIDinTeam()
    {
        // Scans slots in order and returns the ID of the first card that CardDataController
        // accepts as a main role. If no card qualifies, a fixed card ID is returned.
        for (int i = 0; i < this.Team.Length; ++i)
        {
            CardInfo cardInfo = DataStore.player.GetCardInfo(this.Team[i]);
            if (cardInfo == null)
            {
                continue;
            }
            if (CardDataController.CheckIsMainRole(cardInfo.ID))
            {
                return cardInfo.ID;
            }
        }
        return 1014003;
    }

    #endregion

    #region Holl Code

    public int MaxFriendNum
    {
        get
        {
            int MaxFriendNum = 20;

            // Both branches overwrite the initial value with GetVIPFuncNum. Without VIP, constant
            // table entry 60 is passed as an extra argument.
            if (DataStore.OpenVIP)
                MaxFriendNum = DataStore.GetVIPFuncNum(20, 5);
            else
            {
                int ConstantDynamic = DataStore.GetConstantTabData(60);
                MaxFriendNum = DataStore.GetVIPFuncNum(20, 5, ConstantDynamic);
            }

            return MaxFriendNum;
        }
    }

    #region ダンジョン
    public int GetStageChallengeCount(int stageID)
    {
        // Remaining challenges today are the stage's DailyCount minus Times, and Times counts only
        // when RefreshTime is on today's date. Example: DailyCount 3 with Times 1 today gives 2; a
        // last refresh yesterday gives 3. An unknown stage starts from 0.
        int clearCount = 0;
        QuestStageData csd = DataStore.GetQuestStageData(stageID);
        if (csd != null)
        {
            clearCount = csd.DailyCount;
        }
        QuestInfo info = DataStore.player.GetQuestInfo(stageID);
        if (info != null)
        {
            DateTime RefreshTimeDate = Util.longToDateTime(info.RefreshTime);
            DateTime serverTimeDate = Util.longToDateTime(DataStore.serverTime);
            if (RefreshTimeDate.Date == serverTimeDate.Date)
                clearCount -= info.Times;
        }
        return clearCount;
    }
    #endregion
    #endregion

    #region PVP

    private List<PvpReportInfoData> mPvpReportInfoList = new List<PvpReportInfoData>();
    public List<PvpReportInfoData> PvpReportInfoList
    {
        get { return mPvpReportInfoList; }
        set { mPvpReportInfoList = value; }
    }

    public bool HasNewPvpReport()
    {
        string acc = Preferences.pvpReportAcc;
        string time = Preferences.pvpReportTime;
        // Walks from the end of the list and uses only the last report whose master is another
        // account. That report counts as new unless it matches the account and createTime that
        // SetLocalPvpReportList stored.
        for (int i = PvpReportInfoList.Count - 1; i >= 0; --i)
        {
            if (PvpReportInfoList[i].master != null && PvpReportInfoList[i].master != accountID)
            {
                if (PvpReportInfoList[i].master == acc && 
                    PvpReportInfoList[i].createTime.ToString() == time)
                    return false;
                else 
                    return true;
            }
        }
        return false;
    }

    public void SetLocalPvpReportList()
    {
        // Records the last report from another account, so HasNewPvpReport returns false until a
        // newer one arrives. A null master is stored as an empty string.
        for (int i = PvpReportInfoList.Count - 1; i >= 0; --i)
        {
            if (PvpReportInfoList[i].master != accountID)
            {
                Preferences.pvpReportAcc = PvpReportInfoList[i].master ?? string.Empty;
                Preferences.pvpReportTime = PvpReportInfoList[i].createTime.ToString();
                break;
            }
        }
    }
    #endregion 

    #region 内部使用
    public int TotalFightingPoint
    {
        get
        {
            // Sums FightingPoint of the stored cards over every slot; empty or unknown serials add
            // nothing.
            int point = 0;
            for (int i = 0; i < Team.Length; ++i)
            {
                CardInfo cardinfo = GetRealCardInfo(Team[i]);
                if (cardinfo != null)
                {
                    point += cardinfo.FightingPoint;
                }
            }
            return point;
        }
    }
    public int[] TeamCardsFightingPoints
    {
        get
        {
            int[] teamPoints = new int[6];
            // Returns six entries indexed like Team, with 0 for empty slots. Unlike
            // TotalFightingPoint, it reads clones through GetCardInfo.
            for (int i = 0; i < 6; ++i)
            {
                CardInfo card = GetCardInfo(Team[i]);
                if (card != null)
                {
                    teamPoints[i] = card.FightingPoint;
                }
                else
                {
                    teamPoints[i] = 0;
                }
            }
            return teamPoints;
        }
    }
    #endregion

    public void notifyChanged()
    {
        // Raises onChanged only when a handler is attached.
        if (onChanged != null) onChanged();
    }
    public event Action onChanged;

    // 船隻更動
    public event DelegateDefine.DelegateIntReturnVoid onShipChanged;
}
