/*
 * Holds one character card's state, such as level, experience, equipment slots and learned skill
 * slots, and derives its combat stats from cached layers. Each stat layer is a lazily built
 * CharacterValues field: a Reset method nulls it, and the property of the same name rebuilds it
 * from DataStore tables on the next read. TotalValues sums the layers, and FightingPoint weights
 * that sum. Changing the level, the rank or the skills nulls the affected layers and the total so
 * later reads recompute them. Player cards read shared friendship data and skill levels from
 * DataStore.player, while SetAsEnemy switches a card to data passed in for an opponent.
 */
using System;
using System.Collections.Generic;

public class CardInfo
{
    /// <summary>
    /// Compared against the entries of the team array when working out the leader skill, and passed
    /// to GetMemberPos to find the card's ship position; clones keep it.
    /// </summary>
    public int Serial;
    /// <summary>
    /// Selects the CardData row through the data property. That cache reloads only when it is null
    /// or CardData.Null, so after changing ID on a card whose row is already loaded, call
    /// ResetAllValue.
    /// </summary>
    public int ID;
    /// <summary>
    /// Experience gained within the current level. AddExp keeps it below the level's requirement by
    /// carrying any overflow into level-ups.
    /// </summary>
    public int ExpValue;

    /// <summary>
    /// Fallback values, used when the card is an enemy or when DataStore.player has no shared
    /// record for the card's series. SetAsEnemy fills them.
    /// </summary>
    private int friendShipPoint;
    private bool hasKeyGift;
    private bool hasFSkill; //是否解鎖戰友傳授（第五個技能）
    public int[] skillIndex = new int[4];

    /// <summary>
    /// Six slots of item identifiers, each resolved through DataStore.player.GetItemInfo.
    /// GetEquipItem checks indices against this length.
    /// </summary>
    public int[] Equipment = new int[6];

    /// <summary>
    /// Starts at 1, so the (Lv - 1) growth terms in CalculateBaseValues add nothing at the first
    /// level.
    /// </summary>
    private int m_LV = 1;

    /// <summary>
    /// Each rank point adds 10% to the scale applied to the base values in CalculateTotalValues.
    /// </summary>
    private byte rankValue;

    /// <summary>
    /// Table rows loaded on first use; ResetAllValue clears both.
    /// </summary>
    private CardData cachedData;
    private FriendshipData cachedfriendshipData;

    #region Friendship

    /// <summary>
    /// Cached stat layers. A null field means the layer must be rebuilt, which its property does on
    /// the next read; totalValues is the sum built from all the other layers.
    /// </summary>
    private CharacterValues baseValues;
    private CharacterValues shipValues;
    private CharacterValues friendshipValues;
    private CharacterValues leaderSkillValues;
    private CharacterValues equipmentValues;
    private CharacterValues passitiveSkillValues;
    private CharacterValues mercenarySkillValues;
    private CharacterValues friendEffectValues;
    private CharacterValues talentSkillValues;
    private CharacterValues infiniteBuffValues;
    private CharacterValues totalValues;

    /// <summary>
    /// Skill levels supplied from outside this class: enermySkillLv by SetAsEnemy, mercenarySkillLv
    /// by SetAsMercenary. GetSharedSkillLevel uses these in place of the player's stored levels.
    /// </summary>
    private int[] enermySkillLv;
    private int[] mercenarySkillLv;

    /// <summary>
    /// One flag per entry of friendshipData.Data, true when that entry's condition is met.
    /// </summary>
    private bool[] hasGotFriendship;

    #endregion Friendship

    private int mTotalExpValue = -1;

    /// <summary>
    /// Only SetAsEnemy clears this flag. It decides, throughout the class, whether the player's
    /// sources (shared card data, current ship, team, trial buff, mercenary) or the enemy ones are
    /// used.
    /// </summary>
    private bool isPlayer = true;

    #region Skill

    /// <summary>
    /// Skill ID per slot, with -1 for an empty slot. The first four slots take normal skills; the
    /// last slot holds the friend skill set by CheckLearnSkill or StageCleared.
    /// </summary>
    private int[] hadLearnedSkills = {-1, -1, -1, -1, -1};
    /// <summary>
    /// Cached count of the filled slots; -1 means the slots must be counted again.
    /// </summary>
    private int learnedSkillCnt = -1;

    #endregion Skill

    /// <summary>
    /// Player cards read the value stored for the whole rank-down series in
    /// DataStore.player.CardSharedDatas. If that map is null, has no entry for the series, or the
    /// card has no data row, the local field is used instead. HasKeyGift and HasFSkill use the same
    /// lookup.
    /// </summary>
    public int FriendshipPoint
    {
        get
        {
            if (isPlayer && DataStore.player.CardSharedDatas != null &&
                data != null && DataStore.player.CardSharedDatas.ContainsKey(data.RankDownIdx))
            {
                return DataStore.player.CardSharedDatas[data.RankDownIdx].FriendshipPoint;
            }
            else
            {
                return friendShipPoint;
            }
        }
    }

    public bool HasKeyGift
    {
        get
        {
            if (isPlayer && DataStore.player.CardSharedDatas != null &&
                data != null && DataStore.player.CardSharedDatas.ContainsKey(data.RankDownIdx))
            {
                return DataStore.player.CardSharedDatas[data.RankDownIdx].HasKeyGift;
            }
            else
            {
                return hasKeyGift;
            }
        }
    }

    public bool HasFSkill
    {
        get
        {
            if (isPlayer && DataStore.player.CardSharedDatas != null &&
                data != null && DataStore.player.CardSharedDatas.ContainsKey(data.RankDownIdx))
            {
                return DataStore.player.CardSharedDatas[data.RankDownIdx].HasFSkill;
            }
            else
            {
                return hasFSkill;
            }
        }
    }

    /// <summary>
    /// Every read returns a new four-element array of zeros; it does not expose the skillIndex
    /// field.
    /// </summary>
    public int[] SkillIndex
    {
        get
        {
            return new int[4];
        }
    }

    public int Lv
    {
        get
        {
            return m_LV;
        }

        // Only the base and total caches are cleared here. CheckLearnSkill then rebuilds the skill
        // slots for the new level, because skill unlocks depend on LimitLv, and it also clears the
        // passive layer.
        set
        {
            m_LV = value;
            ResetBaseValues();
            ResetTotalValues();

            CheckLearnSkill();
        }
    }

    public byte RankValue
    {
        get
        {
            return rankValue;
        }
        // Only the total is cleared, because the rank scale is applied inside CalculateTotalValues
        // and no layer depends on it.
        set
        {
            rankValue = value;
            ResetTotalValues();
        }
    }

    public int FightingPoint
    {
        get
        {
            // Multiplies each total stat by its weight from the power table and adds the products.
            // For example, HP 1000 at weight 0.1 and Str 50 at weight 2, with every other product
            // zero, gives 200.
            CharacterValues power = DataStore.GetCharacterPowerTabData();
            float FightingPointfloat = TotalValues.HP * power.HP + 
                TotalValues.MP * power.MP + 
                TotalValues.Str * power.Str + 
                TotalValues.Int * power.Int + 
                TotalValues.Agi * power.Agi + 
                TotalValues.PoisonResistance * power.PoisonResistance + 
                TotalValues.ParalysisResistance * power.ParalysisResistance + 
                TotalValues.SleepResistance * power.SleepResistance + 
                TotalValues.ChaosResistance * power.ChaosResistance + 
                TotalValues.SilenceResistance * power.SilenceResistance +
                TotalValues.SlowResistance * power.SlowResistance +
                TotalValues.WeakResistance * power.WeakResistance +
                TotalValues.Cri * power.Cri +
                TotalValues.Dodge * power.Dodge +
                TotalValues.AC * power.AC +
                TotalValues.MR * power.MR +
                TotalValues.SkillPenetrate * power.SkillPenetrate +
                TotalValues.ArmorBreak * power.ArmorBreak +
                TotalValues.CriResistance * power.CriResistance +
                TotalValues.HitRate * power.HitRate;

            // AwayFromZero rounds 12.5 up to 13, where the default midpoint rule would give 12.
            return (int)Math.Round(FightingPointfloat, MidpointRounding.AwayFromZero);

        }
    }

    public void SetAsMercenary(int[] SkillLv)
    {
        // The array is kept by reference. While it is set, GetSharedSkillLevel returns it for a
        // player card in place of the player's stored levels.
        mercenarySkillLv = SkillLv;
    }

    /// <summary>
    /// Turns the card into an opponent. Friendship points, key gift, friend skill and skill levels
    /// come from the entry in cardSharedDatas that matches this card, and the stat layers are
    /// rebuilt from the team and equipment passed in rather than from the player's. If no entry
    /// matches, the local friendship fields keep their earlier values and the skill levels fall
    /// back to zeros.
    /// </summary>
    public void SetAsEnemy(List<ItemInfo> equipments, List<CardSharedData> cardSharedDatas,
        List<CardInfo> teamCards, int[] team)
    {
        // Set first, so both the rebuilds below and later lazy reads take the enemy branches: the
        // enemy ship, no trial buff and no mercenary layer.
        isPlayer = false;
        CardSharedData sharedData = null;

        // Cleared before the lookup, so levels from an earlier call do not remain when no entry
        // matches.
        enermySkillLv = null;
        if (cardSharedDatas != null)
        {
            // Matches a series ID equal to this card's rank-down index, the same key the player
            // path uses.
            sharedData = cardSharedDatas.Find(delegate(CardSharedData input)
            {
                if (input.CardSeriesID == data.RankDownIdx)
                {
                    return true;
                }
                return false;
            });
        }

        if (sharedData != null)
        {
            friendShipPoint = sharedData.FriendshipPoint;
            hasKeyGift = sharedData.HasKeyGift;
            hasFSkill = sharedData.HasFSkill;
            enermySkillLv = sharedData.SkillLevels;
        }
        
        //計算船艦加成
        ResetShipValues();

        //計算好感度加成
        ReCalculateFriendshipValues(teamCards, equipments);

        //計算好友加成
        ResetFriendEffectValues();

        //計算隊長技加成
        ReCalculateLeaderSkillValues(team, teamCards);

        //計算裝備加成
        ReCalculateEquipmentValues(equipments);

        // ResetShipValues and ResetFriendEffectValues only null their layers, so those layers are
        // rebuilt when the total is next read.
        ResetTotalValues();

        // Cleared last; for an enemy card this layer rebuilds as zeros.
        ResetInfiniteBuffValues();
    }

    public void StageCleared(int id)
    {
        // Clearing the card's friend stage puts the friend skill into the last slot. If that slot
        // is already filled, LearnSkill logs an error and leaves it as it is.
        if (id == data.FriendStage)
        {
            CharacterSkill charSkill = DataStore.GetCharacterSkillData(data.SkillGroupIdx);
            LearnSkill(hadLearnedSkills.Length - 1, charSkill.FriendSkillID);
        }
    }

    #region CharacterValues

    public CardData data
    {
        get
        {
            // Reloads when the cache is empty or holds the CardData.Null placeholder. If the row
            // is not found, the miss is logged and null is returned, so callers must check for
            // null.
            if (cachedData == null || cachedData == CardData.Null)
            {
                cachedData = DataStore.GetCardData(ID);
                if (cachedData == null)
                {
                    Util.Log("Can't find Character Data id= {0}", ID);
                }
            }

            return cachedData;
        }
    }

    public FriendshipData friendshipData
    {
        get
        {
            // Returns null whenever data is null. Otherwise the row is loaded once by the card's
            // FriendshipIdx and kept until ResetAllValue.
            if (data == null)
            {
                return null;
            }

            if (cachedfriendshipData == null)
            {
                cachedfriendshipData = DataStore.GetFriendshipData(data.FriendshipIdx);
            }

            return cachedfriendshipData;
        }
    }

    //被材料累加的總經驗值
    public int TotalExpValue
    {
        get
        {
            // -1 means not yet computed. AddExp adds to this field only once it has been computed,
            // so the sentinel is never shifted.
            if (mTotalExpValue == -1)
            {
                // Derived from the experience model, the current level and the experience left
                // over within that level.
                mTotalExpValue = DataStore.GetCardTotalExp(data.ExpModel, Lv, ExpValue);
            }

            return mTotalExpValue;
        }
    }

    #region Class member

    /// <summary>
    /// Rejects cards with no data row and the two rank-down series held in constant entries 50 and
    /// 51. While special lock 1 is set, it also rejects the series in entries 52 and 53.
    /// </summary>
    public bool CanBeMaterialOrSell()
    {
        if (data == null)
        {
            return false;
        }
        //主角不能當材料
        if (DataStore.GetConstantTabData(50) == data.RankDownIdx ||
            DataStore.GetConstantTabData(51) == data.RankDownIdx)
        {
            return false;
        }
        //解禁狀態下，補給兵不能當材料
        if (DataStore.GetConstantTabData(52) == data.RankDownIdx ||
            DataStore.GetConstantTabData(53) == data.RankDownIdx)
        {
            if (DataStore.player.specialLocks.Contains(1))
            {
                return false;
            }
        }

        return true;
    }

    public bool CheckCanBeGift()
    {
        // A card can receive gifts only if it has a friend stage, is not a main role, and has not
        // both taken the key gift and reached 1000 friendship points.
        if (data == null ||
            data.FriendStage == 0 ||
             CardDataController.CheckIsMainRole(data.RankDownIdx) ||
            (HasKeyGift && FriendshipPoint == 1000))
        {
            return false;
        }

        return true;
    }

    public bool IsCommonMaterial
    {
        get
        {
            // True when the card's ID is one of the values in the material table; false when that
            // table is not loaded.
            if (DataStore.cardMaterialTab != null)
            {
                return DataStore.cardMaterialTab.ContainsValue(ID);
            }
            return false;
        }
    }

    public ItemInfo GetEquipItem(int pos)
    {
        // An index outside the six slots is logged and returns null; an index inside them is
        // passed to GetItemInfo as stored.
        if (pos < 0 || pos >= Equipment.Length)
        {
            Util.Log("GetEquipmentInfo at wrong position = {0}", pos);
            return null;
        }
        return DataStore.player.GetItemInfo(Equipment[pos]);
    }

    public List<ItemInfo> GetAllEquipItems()
    {
        List<ItemInfo> equipItems = new List<ItemInfo>();
        // Slots that resolve to null are skipped, so the list can hold fewer than six items and
        // does not keep slot positions.
        for (int i = 0; i < Equipment.Length; i++)
        {
            ItemInfo itemInfo = GetEquipItem(i);
            if (itemInfo != null)
            {
                equipItems.Add(itemInfo);
            }
        }

        return equipItems;
    }

    /// <summary>
    /// Adds experience and levels up while the amount held covers the current level's requirement.
    /// For example, with ExpValue 30, a need of 100 at Lv 1 and 150 at Lv 2, AddExp(250) reaches Lv
    /// 2 with 180 left, and the recursive AddExp(0) reaches Lv 3 with 30 left, provided Lv 3 needs
    /// more than 30. A requirement of zero or less stops leveling and leaves ExpValue unchanged.
    /// </summary>
    public void AddExp(int exp)
    {
        int totalExp = ExpValue + exp;
        // The cached total is shifted only once it has been computed, so -1 stays the marker for
        // recomputing.
        if (mTotalExpValue != -1)
        {
            mTotalExpValue += exp;
        }

        int expNeed = DataStore.GetCardExpNeed(data.ExpModel, Lv);
        if (expNeed > 0)
        {
            if (totalExp >= expNeed)
            {
                //升级了
                Lv++;
                ExpValue = totalExp - expNeed;
                // Recursing with zero handles an overflow large enough to cross several levels in
                // one call.
                AddExp(0);
            }
            else
            {
                ExpValue = totalExp;
            }
        }
    }

    /// <summary>
    /// +reff. material
    /// </summary>
    /// <returns></returns>
    public int GetCardLvUpMaterialExp()
    {
        // Material experience is the card's fixed CompoundExp plus a percentage of its accumulated
        // total, the percentage coming from constant entry 61. For example, with that entry at 50
        // and a total of 301, the call adds round(150.5) = 151.
        float paramExp = DataStore.GetConstantTabData(61) / 100.0f;

        return data.CompoundExp + (int)Math.Round(TotalExpValue * paramExp, MidpointRounding.AwayFromZero);
    }

    #endregion Class member

    #endregion CharacterValues

    #region Skill

    /// <summary>
    /// 得到附加技能等级数
    /// </summary>
    /// <returns></returns>
    public int[] GetSharedSkillLevel()
    {
        // Enemies with no shared levels get these zeros. A player card uses the mercenary levels
        // if they are set, and otherwise the player's stored levels for its series; in the
        // mercenary and enemy cases the field's array itself is returned.
        int[] info = new int[4];

        //其他人的技能等级在AI攻防設定中
        if (isPlayer)
        {
            if (mercenarySkillLv == null)
            {
                info = DataStore.player.GetCardSkillLv(data.RankDownIdx);
            }
            else
            {
                info = mercenarySkillLv;
            }
        }
        else
        {
            if (enermySkillLv != null)
                info = enermySkillLv;
        }
        return info;
    }

    public int[] GetSkillLevel()
    {
        // GetSkillLevel writes its clamped values into whatever array GetSharedSkillLevel
        // returned, not into a copy.
        int[] skillLevels = GetSharedSkillLevel();

        //每个技能等级不能超过卡片等级
        for (int i = 0; i < skillLevels.Length; i++)
        {
            // For example, levels {5, 1, 8, 0} at Lv 6 become {5, 1, 6, 0}.
            if (Lv < skillLevels[i])
            {
                skillLevels[i] = Lv;
            }
        }

        return skillLevels;
    }

    public int GetSkillLevelAtPos(int pos)
    {
        int[] skillLevels = GetSkillLevel();
        // Positions outside the level array give level 1. With a four-entry array, this is what
        // the friend skill slot at position 4 gets.
        int ret = 1;
        if (pos >= 0 && pos < skillLevels.Length)
        {
            ret = skillLevels[pos];
        }

        return ret;
    }

    /// <summary>
    /// 卡片學習一個技能
    /// </summary>
    /// <returns></returns>
    public void LearnSkill(int pos, int skillID)
    {
        // Fills one empty slot. An out-of-range or already-filled slot is logged and left
        // unchanged. On success the count cache, the passive layer and the total are all cleared.
        if (pos < 0 || pos >= hadLearnedSkills.Length)
        {
            Util.LogError("LearnSkill at wrong position, pos = {0}", pos);
            return;
        }

        if (hadLearnedSkills[pos] != -1)
        {
            Util.LogError("LearnSkill at non empty position, pos = {0}", pos);
            return;
        }

        hadLearnedSkills[pos] = skillID;
        learnedSkillCnt = -1;
        ResetPassitiveSkillValues();
        ResetTotalValues();
    }

    public void ResetAllSkill()
    {
        // Empties every slot, the friend skill slot included, and clears the same caches as
        // LearnSkill.
        for (int i = 0; i < hadLearnedSkills.Length; i++)
        {
            hadLearnedSkills[i] = -1;
        }
        learnedSkillCnt = -1;
        ResetPassitiveSkillValues();
        ResetTotalValues();
    }

    //根據等級參軍技能表修正學習的技能等級
    public void CheckLearnSkill()
    {
        // Rebuilds all slots from the character skill table: normal skill i is learned once Lv
        // reaches its LimitLv and its ID is positive, and the last slot takes the friend skill if
        // HasFSkill. Without a data row or a skill table, the slots are left untouched.
        if (data == null)
        {
            return;
        }

        CharacterSkill charSkill = DataStore.GetCharacterSkillData(data.SkillGroupIdx);

        if (charSkill == null)
        {
            return;
        }

        // Clearing first means skills above the new level are dropped when the level goes down.
        ResetAllSkill();

        //拿普通技能
        for (int i = 0; i < hadLearnedSkills.Length - 1; i++)
        {
            if (i < charSkill.NormalSkill.Length)
            {
                if (charSkill.NormalSkill[i] == null)
                {
                    Util.Log("SkillData NormalSkill is Null: skillGroupIdx = {0}; i = {1}", data.SkillGroupIdx, i);
                    continue;
                }

                if (Lv >= charSkill.NormalSkill[i].LimitLv && charSkill.NormalSkill[i].SkillID > 0)
                {
                    hadLearnedSkills[i] = charSkill.NormalSkill[i].SkillID;
                }
            }
        }

        //拿好友技
        if (HasFSkill)
        {
            // Unlike the normal skills, no ID check is made before storing the friend skill.
            hadLearnedSkills[hadLearnedSkills.Length - 1] = charSkill.FriendSkillID;
        }

        learnedSkillCnt = -1;
        ResetPassitiveSkillValues();
        ResetTotalValues();
    }

    public int LearnedSkillCount
    {
        get
        {
            // The count is cached and cleared by LearnSkill, ResetAllSkill and CheckLearnSkill
            // whenever the slots change.
            if (learnedSkillCnt == -1)
            {
                learnedSkillCnt = 0;
                foreach (int skillID in hadLearnedSkills)
                {
                    if (skillID != -1)
                    {
                        learnedSkillCnt++;
                    }
                }

                return learnedSkillCnt;
            }
            else
            {
                return learnedSkillCnt;
            }
        }
    }

    public SkillTableData GetLearnedSkill(int idx)
    {
        // Maps idx to the idx-th filled slot in slot order, skipping empty slots. For example,
        // slots {10, -1, 12, -1, 30} give skill 30 for idx 2.
        if (idx < 0 || idx >= LearnedSkillCount)
        {
            return null;
        }

        int learnedCount = 0;
        for (int i = 0; i < hadLearnedSkills.Length; i++)
        {
            if (hadLearnedSkills[i] != -1)
            {
                if (learnedCount == idx)
                {
                    SkillTableData ret = DataStore.GetSkillTableData(hadLearnedSkills[i]);
                    return ret;
                }

                learnedCount++;
            }
        }

        return null;
    }

    public bool HadLearnedSkillAtPos(int pos)
    {
        if (pos < 0 || pos >= hadLearnedSkills.Length)
        {
            Util.Log("HadLearnSkillAtPos at wrong pos = {0}", pos);
            return false;
        }

        // The last slot reports HasFSkill rather than its stored ID; the other slots count only
        // positive IDs.
        if(pos == hadLearnedSkills.Length - 1)
        {
            return HasFSkill;
        }
        else if (hadLearnedSkills[pos] > 0)
        {
            return true;
        }

        return false;
    }

    #endregion Skill



    #region cached value

    /// <summary>
    /// Clears the cached table rows and every stat layer, so each is loaded or computed again on
    /// its next read. The friendship flags, the skill slots and the learned count are not touched.
    /// </summary>
    public void ResetAllValue()
    {
        cachedData = null;
        cachedfriendshipData = null;
        baseValues = null;
        shipValues = null;
        friendshipValues = null;
        leaderSkillValues = null;
        equipmentValues = null;
        passitiveSkillValues = null;
        mercenarySkillValues = null;
        friendEffectValues = null;
        talentSkillValues = null;
        infiniteBuffValues = null;
        totalValues = null;
    }

    #region Chracter values

    //基礎
    public CharacterValues BaseValues
    {
        get
        {
            if (baseValues == null)
            {
                CalculateBaseValues();
            }
            return baseValues;
        }
    }

    public void ResetBaseValues()
    {
        baseValues = null;
    }

    /// <summary>
    /// Base stats grow linearly from level 1; for example, BaseHP 500 with HPGrow 20 at Lv 11 gives
    /// 500 + 10 × 20 = 700. If any table row is absent, the miss is logged and the layer stays all
    /// zero after Reset.
    /// </summary>
    private void CalculateBaseValues()
    {
        if (baseValues == null)
        {
            baseValues = new CharacterValues();
        }
        baseValues.Reset();

        if (data == null)
        {
            Util.Log("Can't find CharacterData id = {0}", ID);
            return;
        }

        CharacterBaseValueData baseValueData = DataStore.GetCharacterBaseValueData(data.BaseValue);
        if (baseValueData == null)
        {
            Util.Log("Can't find CharacterBaseValueData, BaseValue id = {0}  characterID = {1}", data.BaseValue, data.ID);
            return;
        }
        CharacterLevelValueData lvValueData = DataStore.GetCharacterLevelValueData(data.ValueGrowIdx);
        if (lvValueData == null)
        {
            Util.Log("Can't find CharacterLevelValueData id = {0}",
                data.ValueGrowIdx);
            return;
        }
        
        // The four base rates are written twice: once to their Base fields and once to the
        // matching stat, so that they join the totals.
        baseValues.BaseDCri = baseValueData.BaseDCri;
        baseValues.CriResistance = baseValueData.BaseDCri;
        baseValues.BaseDHit = baseValueData.BaseDHit;
        baseValues.HitRate = baseValueData.BaseDHit;
        baseValues.BaseBA = baseValueData.BaseBA;
        baseValues.ArmorBreak = baseValueData.BaseBA;
        baseValues.BaseAP = baseValueData.BaseAP;
        baseValues.SkillPenetrate = baseValueData.BaseAP;
        baseValues.HP = baseValueData.BaseHP + (Lv - 1) * lvValueData.HPGrow;
        baseValues.MP = baseValueData.MP + (Lv - 1) * lvValueData.MP;
        baseValues.Str = baseValueData.BaseStr + (Lv - 1) * lvValueData.StrGrow;
        baseValues.Int = baseValueData.BaseInt + (Lv - 1) * lvValueData.IntGrow;
        baseValues.Agi = baseValueData.BaseAgi + (Lv - 1) * lvValueData.AgiGrow;
        baseValues.PoisonResistance = baseValueData.PoisonResistance;
        baseValues.ParalysisResistance = baseValueData.ParalysisResistance;
        baseValues.SleepResistance = baseValueData.SleepResistance;
        baseValues.ChaosResistance = baseValueData.ChaosResistance;
        baseValues.SilenceResistance = baseValueData.SilenceResistance;
        baseValues.SlowResistance = baseValueData.SlowResistance;
        baseValues.WeakResistance = baseValueData.WeakResistance;
        baseValues.Cri = baseValueData.BaseCri;
        baseValues.Dodge = baseValueData.BaseDodge;
        baseValues.AC = baseValueData.BaseAC;
        baseValues.MR = baseValueData.BaseMR;
    }

    //船艦加成
    public CharacterValues ShipValues
    {
        get
        {
            if (shipValues == null)
            {
                CalculateShipValues();
            }
            return shipValues;
        }
        set
        {
            shipValues = value;
        }
    }

    public void ResetShipValues()
    {
        shipValues = null;
    }

    /// <summary>
    /// The ship raises one stat, chosen by the card's position on the ship, by a percentage of the
    /// base stat that grows with ship level. For example, addValueBase 40 and AdditionValue 2 at
    /// ship level 6 give 50%, so a base Str of 300 adds 150. A card with no position, shown by -1,
    /// gets nothing.
    /// </summary>
    private void CalculateShipValues()
    {
        if (shipValues == null)
        {
            shipValues = new CharacterValues();
        }
        shipValues.Reset();

        ShipInfo shipInfo = null; ;

        // Enemy cards take the enemy ship, but still ask DataStore.player for their position by
        // Serial.
        if (isPlayer)
        {
            shipInfo = DataStore.player.GetCurrentShip();
        }
        else
        {
            shipInfo = DataStore.player.GetEnemyShip();
        }
        

        if (shipInfo == null)
        {
            return;
        }

        ShipData shipData = shipInfo.shipData;

        if (shipData == null)
        {
            return;
        }

        int memberPos = DataStore.player.GetMemberPos(Serial);
        if (memberPos != -1)
        {
            switch (shipData.posAddAttributes[memberPos].addType)
            {
                case eShipAddAttributeType.AABT_HP:
                    shipValues.HP = BaseValues.HP * (shipData.posAddAttributes[memberPos].addValueBase + shipData.AdditionValue * (shipInfo.Level - 1)) * 0.01f;
                    break;
                case eShipAddAttributeType.AABT_STR:
                    shipValues.Str = BaseValues.Str * (shipData.posAddAttributes[memberPos].addValueBase + shipData.AdditionValue * (shipInfo.Level - 1)) * 0.01f;
                    break;
                case eShipAddAttributeType.AABT_INT:
                    shipValues.Int = BaseValues.Int * (shipData.posAddAttributes[memberPos].addValueBase + shipData.AdditionValue * (shipInfo.Level - 1)) * 0.01f;
                    break;
                case eShipAddAttributeType.AABT_AGI:
                    shipValues.Agi = BaseValues.Agi * (shipData.posAddAttributes[memberPos].addValueBase + shipData.AdditionValue * (shipInfo.Level - 1)) * 0.01f;
                    break;
                default:
                    break;
            }
        }
    }

    public string GetShipDataTypeValue()
    {
        // Rebuilds the ship layer first, then repeats the ship and position lookup to choose a
        // label and its rounded value. It returns an empty string when there is no ship, no ship
        // data, no position, or an unhandled type.
        CalculateShipValues();

        ShipInfo shipInfo = null; ;

        if (isPlayer)
        {
            shipInfo = DataStore.player.GetCurrentShip();
        }
        else
        {
            shipInfo = DataStore.player.GetEnemyShip();
        }

        if (shipInfo == null)
        {
            return string.Empty;
        }

        ShipData shipData = shipInfo.shipData;

        if (shipData == null)
        {
            return string.Empty;
        }

        int memberPos = DataStore.player.GetMemberPos(Serial);
        if (memberPos != -1)
        {
            switch (shipData.posAddAttributes[memberPos].addType)
            {
                case eShipAddAttributeType.AABT_HP:
                    return string.Format("{0}+{1}", GlobalString.Text_EffectHP, ShipValues.iHP);
                case eShipAddAttributeType.AABT_STR:
                    return string.Format("{0}+{1}", GlobalString.Text_EffectStr, ShipValues.iStr);
                case eShipAddAttributeType.AABT_INT:
                    return string.Format("{0}+{1}", GlobalString.Text_EffectInt, ShipValues.iInt);
                case eShipAddAttributeType.AABT_AGI:
                    return string.Format("{0}+{1}", GlobalString.Text_EffectSP14, ShipValues.iAgi);
                default:
                    break;
            }
        }

        return string.Empty;
    }


    //故事模式, 無限累積得到的戰鬥加成
    public CharacterValues InfiniteBuffValues
    {
        get
        {
            if (infiniteBuffValues == null)
            {
                CalculateInfiniteBuffValues();
            }
            return infiniteBuffValues;
        }
    }

    public void ResetInfiniteBuffValues()
    {
        infiniteBuffValues = null;
    }

    /// <summary>
    /// Only player cards inside a trial battle get the accumulated buff, which is a percentage of
    /// base HP, Str, Agi and Int. For example, an HP effect of 15 on a base HP of 800 adds 120. In
    /// every other case the layer stays zero.
    /// </summary>
    private void CalculateInfiniteBuffValues()
    {
        if (infiniteBuffValues == null)
        {
            infiniteBuffValues = new CharacterValues();
        }
        infiniteBuffValues.Reset();

        if (TrialBattleDataProvider.IsInTrial == false)
        {
            return;
        }

        if (isPlayer == false)
        {//只有第一方才有累计buff
            return;
        }

        TrialBuffEffect effect = DataStore.player.InfiniteBattleBuffEffect;
        if (effect == null)
        {
            return;
        }

        infiniteBuffValues.HP = BaseValues.HP * (effect.HP / 100f);
        infiniteBuffValues.Str = BaseValues.Str * (effect.STR / 100f);
        infiniteBuffValues.Agi = BaseValues.Agi * (effect.AGI / 100f);
        infiniteBuffValues.Int = BaseValues.Int * (effect.INT / 100f);
    }

    //好感度得到的属性加成
    public CharacterValues FriendshipValues
    {
        get
        {
            if (friendshipValues == null)
            {
                // For an enemy card this lazy rebuild passes null for the team and equipment; only
                // SetAsEnemy's explicit rebuild supplies real inputs.
                List<CardInfo> teamCards = null;
                List<ItemInfo> equipments = null;

                if (isPlayer)
                {
                    teamCards = DataStore.player.GetTeamCards();
                    equipments = GetAllEquipItems();
                }

                ReCalculateFriendshipValues(teamCards, equipments);
            }
            return friendshipValues;
        }
    }

    public bool HasGotFriendship(int pos)
    {
        // Player cards compute the flags on first use from the current team and equipment. Enemy
        // cards answer false until ReCalculateFriendshipValues sets the flags. Positions out of
        // range answer false.
        if (hasGotFriendship == null)
        {
            if (isPlayer)
            {
                PlayerInfo player = DataStore.player;
                hasGotFriendship = CardDataController.CheckGotFriendships(friendshipData,
                                                                   player.GetTeamCards(), GetAllEquipItems(), Serial);
            }
            else
            {
                return false;
            }
        }

        if (pos < 0 || pos >= hasGotFriendship.Length)
        {
            return false;
        }

        return hasGotFriendship[pos];
    }

    public bool CheckCardFriendship(CardInfo compareInfo)
    {
        if (friendshipData == null || compareInfo == null || compareInfo.data == null)
        {
            return false;
        }

        // True when any card-type entry (Condition 1) names the other card's FriendshipIdx.
        for (int i = 0; i < friendshipData.Data.Length; i++)
        {
            if (friendshipData.Data[i].Condition != 1)
            {//1 is card friendhip
                continue;
            }
            else if (compareInfo.data.FriendshipIdx == friendshipData.Data[i].ConditionVal)
            {
                return true;
            }
        }

        return false;
    }
    public bool CheckCardSingleFriendship(CardInfo compareInfo,int idx)
    {
        // Checks only the entry at idx, with the same card-type match as CheckCardFriendship.
        if (friendshipData == null || friendshipData.Data== null ||idx >= friendshipData.Data.Length)
        {
            return false;
        }

        if (friendshipData.Data[idx].Condition != 1)
            {//1 is card friendhip
            return false;
            }
            else if (compareInfo.data.FriendshipIdx == friendshipData.Data[idx].ConditionVal)
            {
                return true;
            }

        return false;
    }

    public bool CheckEquipFrendship(ItemInfo info)
    {
        if (friendshipData == null || info == null || info.equipmentData == null)
        {
            return false;
        }

        // Equipment-type entries (Condition 2) are matched against the item's RankUpBaseID.
        for (int i = 0; i < friendshipData.Data.Length; i++)
        {
            if (friendshipData.Data[i].Condition != 2)
            {//2 is equip friendhip
                continue;
            }
            else if (info.equipmentData.RankUpBaseID == friendshipData.Data[i].ConditionVal)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Recomputes which friendship conditions the given team and equipment meet, then adds up the
    /// effects of the skill of each met entry. Each effect is evaluated against BaseValues,
    /// EquipmentValues and TotalValues. A total built during this loop therefore includes the
    /// friendship layer only as far as it has been summed so far.
    /// </summary>
    public void ReCalculateFriendshipValues(List<CardInfo> teamCards, List<ItemInfo> equipments)
    {
        // Set before the null checks, so HasGotFriendship in the loop below reads these flags
        // instead of computing them again.
        hasGotFriendship = CardDataController.CheckGotFriendships(friendshipData, teamCards, equipments, Serial);

        if (friendshipValues == null)
        {
            friendshipValues = new CharacterValues();
        }
        friendshipValues.Reset();

        //似乎只在 TotalValues  中用到這數值
        ResetTotalValues();

        if (data == null)
        {
            return;
        }

        if (friendshipData == null)
        {
            return;
        }

        for (int i = 0; i < friendshipData.Data.Length; i++)
        {
            if (HasGotFriendship(i))
            {
                SkillTableData skillData = DataStore.GetSkillTableData(friendshipData.Data[i].EffectID);
                if (skillData == null)
                {
                    continue;
                }

                foreach (EffectData effect in skillData.effectDatas)
                {
                    CharacterValues values = RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effect, BaseValues, EquipmentValues,
                                                                                                TotalValues);
                    friendshipValues += values;
                }
            }
        }
    }

    //隊長技能
    public CharacterValues LeaderSkillValues
    {
        get
        {
            if (leaderSkillValues == null)
            {
                List<CardInfo> teamCards = null;
                int[] team = null;

                if (isPlayer)
                {
                    PlayerInfo playerInfo = DataStore.player;
                    teamCards = playerInfo.GetTeamCards();
                    team = playerInfo.Team;
                }

                ReCalculateLeaderSkillValues(team, teamCards);
            }
            return leaderSkillValues;
        }
    }

    /// <summary>
    /// The leader is the team card whose Serial equals team[0]. Its leader skill applies to this
    /// card only if this card's Serial appears somewhere in team, the leader included. The layer
    /// stays zero when team is null or empty, the card is not a member, or the leader is not in
    /// teamCards.
    /// </summary>
    public void ReCalculateLeaderSkillValues(int[] team, List<CardInfo> teamCards)
    {
        if (leaderSkillValues == null)
        {
            leaderSkillValues = new CharacterValues();
        }
        leaderSkillValues.Reset();

        //似乎只在 TotalValues  中用到這數值
        ResetTotalValues();

        if (team == null || team.Length < 1)
        {
            return;
        }

        //检查是否是队员
        bool isMember = false;
        for (int i = 0; i < team.Length; i++)
        {
            if (team[i] == Serial)
            {
                isMember = true;
                break;
            }
        }

        if (!isMember)
        {
            return;
        }

        if (teamCards == null)
        {
            return;
        }

        //检查队长是否存在
        CardInfo leaderInfo = teamCards.Find(delegate(CardInfo info)
        {
            if (info.Serial == team[0])
            {
                return true;
            }
            return false;
        });
        if (leaderInfo == null)
        {
            return;
        }

        SkillTableData skillData = DataStore.GetSkillTableData(leaderInfo.data.LeaderSkill);
        if (skillData != null)
        {
            foreach (EffectData effect in skillData.effectDatas)
            {
                leaderSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effect, BaseValues, EquipmentValues,
                                                                                            TotalValues);
            }
        }
    }

    //傭兵技能
    public CharacterValues MercenarySkillValues
    {
        get
        {
            if (mercenarySkillValues == null)
            {
                CalculateMercenarySkillValues();
            }
            return mercenarySkillValues;
        }
    }

    public void ResetMercenarySkillValues()
    {
        mercenarySkillValues = null;
    }

    /// <summary>
    /// Player cards receive the leader skill of the current mercenary's card from PlayDataMgr.
    /// Enemies, and players without a mercenary, get zero.
    /// </summary>
    private void CalculateMercenarySkillValues()
    {
        if (mercenarySkillValues == null)
        {
            mercenarySkillValues = new CharacterValues();
        }
        mercenarySkillValues.Reset();

        if (!isPlayer)
        {
            return;
        }

        RoleData info = PlayDataMgr.Instance.GetMercenaryRoleData();
        if (info != null)
        {
            CardInfo cardInfo = info.m_CardInfo;
            SkillTableData skillData = DataStore.GetSkillTableData(cardInfo.data.LeaderSkill);

            if (skillData != null)
            {
                foreach (EffectData effect in skillData.effectDatas)
                {
                    mercenarySkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effect, BaseValues, EquipmentValues,
                                                                                                   TotalValues);
                }
            }
        }
    }

    //好友技能
    public CharacterValues FriendEffectValues
    {
        get
        {
            if (friendEffectValues == null)
            {
                CalculateFriendEffectValues();
            }
            return friendEffectValues;
        }
    }

    public void ResetFriendEffectValues()
    {
        friendEffectValues = null;
    }

    private void CalculateFriendEffectValues()
    {
        if (friendEffectValues == null)
        {
            friendEffectValues = new CharacterValues();
        }
        friendEffectValues.Reset();

        // Scales every base stat by a percentage taken from the friendship points; for example, 8
        // percent makes a base Str of 250 add 20. The object reset above is replaced by the one
        // GetMultiple returns.
        int percent = DataStore.getFriendBuffPercent(FriendshipPoint);
        float scale = percent * 0.01f;

        friendEffectValues = BaseValues.GetMultiple(scale);
    }

    //天生技能(Talent)
    public CharacterValues TalentSkillValues
    {
        get
        {
            if (talentSkillValues == null)
            {
                CalculateTalentSkillValues();
            }
            return talentSkillValues;
        }
    }

    public void ResetTalentSkillValues()
    {
        talentSkillValues = null;
    }

    private void CalculateTalentSkillValues()
    {
        if (talentSkillValues == null)
        {
            talentSkillValues = new CharacterValues();
        }
        talentSkillValues.Reset();

        // Adds up the effects of the skill named by the card's Talent field; the layer stays zero
        // when that skill has no table row.
        SkillTableData skillData = DataStore.GetSkillTableData(data.Talent);
        if (skillData != null)
        {
            foreach (EffectData effect in skillData.effectDatas)
            {
                talentSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effect, BaseValues, EquipmentValues,
                                                                                            TotalValues);
            }
        }
    }

    //装备
    public CharacterValues EquipmentValues
    {
        get
        {
            if (equipmentValues == null)
            {
                // Enemy cards rebuild with no items here, so their equipment layer comes only from
                // the explicit call in SetAsEnemy.
                List<ItemInfo> equipments = null;

                if (isPlayer)
                {
                    equipments = GetAllEquipItems();
                }

                ReCalculateEquipmentValues(equipments);
            }
            return equipmentValues;
        }
    }

    /// <summary>
    /// Adds each item's effect value, derived from its level and rank, to the single stat chosen by
    /// its EffectKind. Null items, items without equipment data and unmatched kinds add nothing,
    /// and items of the same kind stack.
    /// </summary>
    public void ReCalculateEquipmentValues(List<ItemInfo> equipments)
    {
        if (equipmentValues == null)
        {
            equipmentValues = new CharacterValues();
        }
        equipmentValues.Reset();

        //似乎只在 TotalValues  中用到這數值
        ResetTotalValues();

        if (equipments == null)
        {
            return;
        }

        foreach (ItemInfo info in equipments)
        {
            if (info == null || info.equipmentData == null)
            {
                continue;
            }

            //特殊裝備格
            int addtionValue = CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level, info.SubData.RankValue);
            float value = addtionValue;
            switch (info.equipmentData.EffectKind)
            {
                case (int)eEquipmentEffectType.EET_SKILL_PENETRATE:
                    equipmentValues.SkillPenetrate += value;
                    break;
                case (int)eEquipmentEffectType.EET_ARMOR_BREAK:
                    equipmentValues.ArmorBreak += value;
                    break;
                case (int)eEquipmentEffectType.EET_CRI:
                    equipmentValues.Cri += value;
                    break;
                case (int)eEquipmentEffectType.EET_DODGE:
                    equipmentValues.Dodge += value;
                    break;
                case (int)eEquipmentEffectType.EET_CRI_RES:
                    equipmentValues.CriResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_HIT:
                    equipmentValues.HitRate += value;
                    break;
                case (int)eEquipmentEffectType.EET_POISON_RES:
                    equipmentValues.PoisonResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_PARALYSIS_RES:
                    equipmentValues.ParalysisResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_SLEEP_RES:
                    equipmentValues.SleepResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_CHAOS_RES:
                    equipmentValues.ChaosResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_SILENCE_RES:
                    equipmentValues.SilenceResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_SLOW_RES:
                    equipmentValues.SlowResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_WEAK_RES:
                    equipmentValues.WeakResistance += value;
                    break;
                case (int)eEquipmentEffectType.EET_AGI:
                    equipmentValues.Agi += value;
                    break;
                case (int)eEquipmentEffectType.EET_STR:
                    equipmentValues.Str += value;
                    break;
                case (int)eEquipmentEffectType.EET_HP:
                    equipmentValues.HP += value;
                    break;
                case (int)eEquipmentEffectType.EET_INT:
                    equipmentValues.Int += value;
                    break;
                case (int)eEquipmentEffectType.EET_AC:
                    equipmentValues.AC += value;
                    break;
                case (int)eEquipmentEffectType.EET_MR:
                    equipmentValues.MR += value;
                    break;
                case (int)eEquipmentEffectType.EET_MP:
                    equipmentValues.MP += value;
                    break;
            }
        }
    }

    //被動技能
    public CharacterValues PassitiveSkillValues
    {
        get
        {
            if (passitiveSkillValues == null)
            {
                CalculatePassitiveSkillValues();
            }
            return passitiveSkillValues;
        }
    }

    public void ResetPassitiveSkillValues()
    {
        passitiveSkillValues = null;
    }

    /// <summary>
    /// Each passive skill in a slot adds its effects at that slot's clamped level. Empty slots are
    /// also looked up, with ID -1, and add something only if that lookup returns a passive row.
    /// </summary>
    private void CalculatePassitiveSkillValues()
    {
        if (passitiveSkillValues == null)
        {
            passitiveSkillValues = new CharacterValues();
        }
        passitiveSkillValues.Reset();

        for (int i = 0; i < hadLearnedSkills.Length; i++)
        {
            int skillID = hadLearnedSkills[i];
            int lv = GetSkillLevelAtPos(i);

            SkillTableData skillData = DataStore.GetSkillTableData(skillID);
            if (skillData != null && skillData.SkillType == SkillTableType.passitive)
            {
                foreach (EffectData effect in skillData.effectDatas)
                {
                    passitiveSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effect, BaseValues, EquipmentValues,
                                                                                                   TotalValues, lv);
                }
            }
        }
    }

    //加成总和
    public CharacterValues TotalValues
    {
        get
        {
            if (totalValues == null)
            {
                CalculateTotalValues();
            }
            return totalValues;
        }
    }

    public void ResetTotalValues()
    {
        totalValues = null;
    }

    /// <summary>
    /// The total is the base layer passed through GetMultiplePR with a scale of 1 + 0.1 per rank
    /// point, plus every other layer; rank 3 gives a scale of 1.3. Reading each layer property
    /// rebuilds any layer that has been cleared.
    /// </summary>
    private void CalculateTotalValues()
    {
        if (totalValues == null)
        {
            totalValues = new CharacterValues();
        }
        float rankScale = 1 + RankValue * 0.1f;
        
        totalValues = BaseValues.GetMultiplePR(rankScale) + ShipValues
            + FriendshipValues + LeaderSkillValues + EquipmentValues + PassitiveSkillValues
            + MercenarySkillValues + FriendEffectValues
            + TalentSkillValues + InfiniteBuffValues;
			
		// Adds critical rate from agility at constant entry 80 per thousand, after the sum, so
		// every layer's Agi counts. For example, an entry of 5 with a total Agi of 400 adds 2.
		float value = totalValues.Agi * (DataStore.GetConstantTabData(80) / 1000f);
        totalValues.Cri += value;
        
    }

    #endregion Chracter values

    #endregion cached value

    //Serial相同即為同一張卡片(不管強化,數值,技能之類,代表這是他衍生出的新卡片)

    public CardInfo clone()
    {
        // MemberwiseClone makes a shallow copy. The equipment, the skill slots, the cached layers
        // and the friendship flags are then copied, so changing them on the copy leaves this card
        // alone. Other arrays, such as the skill level overrides, remain shared with the original.
        CardInfo ret = MemberwiseClone() as CardInfo;

        ret.Equipment = Equipment.Clone() as int[];
        ret.hadLearnedSkills = hadLearnedSkills.Clone() as int[];
        
        if (baseValues != null)
            ret.baseValues = baseValues.Clone();
        if (shipValues != null)
            ret.shipValues = shipValues.Clone();
        if (friendshipValues != null)
            ret.friendshipValues = friendshipValues.Clone();
        if (leaderSkillValues != null)
            ret.leaderSkillValues = leaderSkillValues.Clone();
        if (mercenarySkillValues != null)
            ret.mercenarySkillValues = mercenarySkillValues.Clone();
        if (equipmentValues != null)
            ret.equipmentValues = equipmentValues.Clone();
        if (passitiveSkillValues != null)
            ret.passitiveSkillValues = passitiveSkillValues.Clone();
        if (friendEffectValues != null)
            ret.friendEffectValues = friendEffectValues.Clone();
        if (talentSkillValues != null)
            ret.talentSkillValues = talentSkillValues.Clone();
        if (infiniteBuffValues != null)
            ret.infiniteBuffValues = infiniteBuffValues.Clone();
        if (totalValues != null)
            ret.totalValues = totalValues.Clone();

        // The row is loaded again by ID rather than shared with this card.
        ret.cachedData = DataStore.GetCardData(ret.ID);

        if (hasGotFriendship != null)
        {
            ret.hasGotFriendship = (bool[]) hasGotFriendship.Clone();
        }

        return ret;
    }

    public CardInfo cloneForRefineSpAct(CardInfo info)
    {
        // Writes the rank-up ID, the Serial, the level and a copy of the equipment slots onto the
        // given card and returns it. Assigning Lv runs that card's setter, which clears its stats
        // and rebuilds its skills.
        info.ID = data.RankUpIdx;
        info.Serial = Serial;
        info.Lv = Lv;
        info.Equipment = Equipment.Clone() as int[];

        return info;
    }

    public int GetSkillIntensity(int skillPos)
    {
        // Looks up the normal skill at skillPos in the character's skill table and rates it at the
        // card's clamped level. It returns 0 when there is no table, the position is past the
        // table, or the skill has no row.
        CharacterSkill charSkill = DataStore.GetCharacterSkillData(data.SkillGroupIdx);
        if (charSkill == null || skillPos >= charSkill.NormalSkill.Length)
        {
            return 0;
        }

        SkillTableData skillData = DataStore.GetSkillTableData(charSkill.NormalSkill[skillPos].SkillID);
        if (skillData != null)
        {
            int skillLv = GetSkillLevelAtPos(skillPos);

            return GetSkillIntensity(skillData, skillLv);
        }

        return 0;
    }

    public int GetSkillIntensity(SkillTableData skillData, int skillLv = 1)
    {
        // Intensity is the scaling stat times each hurt or recover effect's level value, rounded
        // per effect and summed. The stat is total Str for body skills, total Int for magic skills
        // and 0 otherwise; for example, Str 120 with one hurt effect worth 1.5 gives 180.
        float value = 0;

        switch (skillData.SkillKind)
        {
            case SkillKindType.SKT_BODY_SKILL:
                value = TotalValues.Str;
                break;
            case SkillKindType.SKT_MAGIC_SKILL:
                value = TotalValues.Int;
                break;
        }

        int intensity = 0;

        //計算effectdata的值
        for (int i = 0; i < skillData.effectDatas.Length; i++) //用傷害跟治療合併的精神值,不需區分
        {
            EffectData effect = skillData.effectDatas[i];
            if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HURT) //計算血量治療的精神值  Damage effect
            {
                float value1 = GetSB(effect, skillLv);
                float intensityFloat = value * value1;
                intensity += (int)Math.Round(intensityFloat, MidpointRounding.AwayFromZero);
            }
            else if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER) //計算物理,魔法傷害的精神值
            {
                float value1 = GetSB(effect, skillLv);
                float intensityFloat = value * value1;
                intensity += (int)Math.Round(intensityFloat, MidpointRounding.AwayFromZero);
            }
        }
        return intensity;
    }

    private float GetSB(EffectData effect, int skillLv)
    {
        // Levels below 1 are raised to 1 before effect value 0 is read at that level.
        if (skillLv < 1)
        {
            skillLv = 1;
        }
        float value1 = effect.getEffectValue(0, skillLv);

        return value1;
    }
}
