/*
 * Shared battle data types and sort orders. Small holders carry a role's chosen command, a usable
 * item with its remaining count and saved equip flag, a skill slot, and a card's state before and
 * after a level-up. Non-generic IComparer classes order RoleData by level, by HP, by how severe a
 * role's bad status is, and by action order from agility.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
    public class RoleActCmdData
    {
        public int iTargetPos;	// 目標位置
        public eRoleActionCommands eActionCmd;	// 指令
        public int iActinoID;				// SkillID or ItemID
        
        public eActionTargetType eTargetType = eActionTargetType.AT_ENEMY;		// 目標類型

        /// <summary>
        /// Restores target type and command to an enemy attack; iTargetPos and iActinoID keep their
        /// old values.
        /// </summary>
        public void Reset()
        {
            eTargetType = eActionTargetType.AT_ENEMY;
            eActionCmd = eRoleActionCommands.RAC_ATTACK;
        }
    }

    public class UseItemData
    {
        public ItemInfoTabData itemInfoTabData;

        int	m_CanUseNum;
        public event DelegateDefine.DelegateIntReturnVoid OnCanUseNumChanged;
        /// <summary>
        /// Every write raises OnCanUseNumChanged with the new count, even when the value is
        /// unchanged.
        /// </summary>
        public int canUseNum
        {
            set
            {
                m_CanUseNum = value;
                if (OnCanUseNumChanged != null)
                    OnCanUseNumChanged(m_CanUseNum);
            }
            get
            {
                return m_CanUseNum;
            }
        }

        /// <summary>
        /// Prefix of the PlayerPrefs key, so item ID 42 is stored under "equip_42" as 1 for checked
        /// and 0 for unchecked.
        /// </summary>
        static string Key = "equip_";
        public bool checkEquip
        {
            set
            {
                PlayerPrefs.SetInt(Key + itemInfoTabData.ID.ToString(), value == true ? 1 : 0);
            }
            get
            {
                if (itemInfoTabData == null)
                    return false;
                // A never-stored item defaults to 1, so items count as checked until set to false;
                // with no item data the getter returns false.
                int iIsCheck = PlayerPrefs.GetInt(Key + itemInfoTabData.ID.ToString(), 1);
                return (iIsCheck != 0);						
            }
        }

    }

    public class SkillItemData
    {
        public int pos;
        public int currentMP;
        public SkillTableData data;
    }

    // 升級卡片變化
    public class LevelUpCardChgInfo
    {
        public CardInfo oldCardInfo;
        public CardInfo newCardInfo;
    }

    public class LevelOrderComparer : IComparer
    {
        /// <summary>
        /// Higher card level sorts first: a role at Lv 30 against one at Lv 12 returns -1. Expects
        /// RoleData arguments.
        /// </summary>
        int IComparer.Compare(System.Object a, System.Object b)
        {
            RoleData Aa = a as RoleData;
            RoleData Bb = b as RoleData;

            if (Aa.m_CardInfo.Lv < Bb.m_CardInfo.Lv)
                return 1;
            if (Aa.m_CardInfo.Lv > Bb.m_CardInfo.Lv)
                return -1;

            return 0;
        }
    }

    public class HPOrderComparer : IComparer
    {
        /// <summary>
        /// Ascending by HP, the opposite direction to the level sort: HP 120 against HP 300 returns
        /// -1, so the lower-HP role comes first.
        /// </summary>
        int IComparer.Compare(System.Object a, System.Object b)
        {
            RoleData Aa = a as RoleData;
            RoleData Bb = b as RoleData;

            if (Aa.HP > Bb.HP)
                return 1;
            if (Aa.HP < Bb.HP)
                return -1;

            return 0;
        }
    }

    public class BadStatusOrderComparer : IComparer
    {
        /// <summary>
        /// Severity ranks where a lower number sorts first, chaos before all others; a role with no
        /// bad status gets BSO_MAX.
        /// </summary>
        enum BadStatusOrderLV
        {
            BSO_CHAOS = 0,
            BSO_POISON = 1,
            BSO_PALSY = 2,
            BSO_SLEEP = 3,
            BSO_SILENCE = 4,
            BSO_SLOW = 5,
            BSO_WEAK = 6,
            BSO_CHG_VAL = 7,

            BSO_MAX = 999
        }
        int IComparer.Compare(System.Object a, System.Object b)
        {
            RoleData Aa = a as RoleData;
            RoleData Bb = b as RoleData;

            int iAa_Badlv = GetBadLevel(Aa);
            int iBb_Badlv = GetBadLevel(Bb);

            // Lower rank sorts first; on equal rank the higher card level comes first, and equal
            // levels return 0.
            if (iAa_Badlv < iBb_Badlv)
                return -1;
            else if (iAa_Badlv > iBb_Badlv)
                return 1;
            else
            {
                if (Aa.m_CardInfo.Lv > Bb.m_CardInfo.Lv)
                    return -1;
                else if (Aa.m_CardInfo.Lv < Bb.m_CardInfo.Lv)
                    return 1;
            }

            return 0;
        }
        int GetBadLevel(RoleData data)
        {
            // Checks run in this order and the first match wins, so a role with both poison and
            // sleep ranks as poison, 1.
            if (data.EffectExists(eEffectType.ET_CHAOS) == true)
                return (int)BadStatusOrderLV.BSO_CHAOS;
            else if (data.EffectExists(eEffectType.ET_POISON) == true)
                return (int)BadStatusOrderLV.BSO_POISON;
            else if (data.EffectExists(eEffectType.ET_PALSY) == true)
                return (int)BadStatusOrderLV.BSO_PALSY;
            else if (data.EffectExists(eEffectType.ET_SLEEP) == true)
                return (int)BadStatusOrderLV.BSO_SLEEP;
            else if (data.EffectExists(eEffectType.ET_SILENCE) == true)
                return (int)BadStatusOrderLV.BSO_SILENCE;
            else if (data.EffectExists(eEffectType.ET_SLOW_DOWN) == true)
                return (int)BadStatusOrderLV.BSO_SLOW;
            else if (data.EffectExists(eEffectType.ET_WEAK) == true)
                return (int)BadStatusOrderLV.BSO_WEAK;
            else if (data.HasBadStatus() == true)
                return (int)BadStatusOrderLV.BSO_CHG_VAL + data.MaxBadChgCharacterValueEffectID;

            // Any other bad status ranks at 7 plus MaxBadChgCharacterValueEffectID, e.g. ID 3
            // gives 10, after the named statuses; a role with none gets 999 and sorts last.
            return (int)BadStatusOrderLV.BSO_MAX;
        }
    }

    /// <summary>
    /// Sorts by card agility plus effect agility, highest first. On a tie, players come before
    /// non-players, then the higher slot comes first.
    /// </summary>
    public class ActionOrderComparer : IComparer
    {
        int IComparer.Compare(System.Object a, System.Object b)
        {
            RoleData Aa = a as RoleData;
            RoleData Bb = b as RoleData;

            // The same reference compares as equal. Distinct roles that tie on both keys
            // go by slot, the higher slot first.
            if ((object)Aa == (object)Bb)
                return 0;

            // Effective agility is the card total plus the effect total: card 40 with effect -5
            // gives 35, which beats 30 and returns -1, so that role acts first.
            int iAa__Agility = Aa.m_CardInfo.TotalValues.iAgi + Aa.TotalEffectValues.iAgi;
            int iBb__Agility = Bb.m_CardInfo.TotalValues.iAgi + Bb.TotalEffectValues.iAgi;

            if (iAa__Agility < iBb__Agility)
                return 1;

            if (iAa__Agility > iBb__Agility)
                return -1;

            if (Aa.bIsPlayer == true && Bb.bIsPlayer == false)
                return -1;

            if (Aa.bIsPlayer == false && Bb.bIsPlayer == true)
                return 1;

            return Bb.m_RolePos.CompareTo(Aa.m_RolePos);
        }
    }
}
