/*
 * Decides which upgrade hints to offer and feeds them to an UpgradeHintView. Init shows the
 * loading icon and waits for the background texture to load. On the next frame it hides the icon
 * and runs ParseUpgradeCondition. That method orders the AdvanceTab rows by Priority, runs the
 * check that matches each row's Idx, and adds a button for each hint found, stopping at three.
 * Each Check method reads the player's team, cards and items from DataStore and returns either an
 * UpgradeHintInfo, whose parameter_1 names a team position, slot or item serial, or null when no
 * hint applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加強提示Presenter
/// </summary>
public class UpgradeHintPresenter 
{
    /// <summary>
    /// 加強提示View
    /// </summary>
    private UpgradeHintView view = null;

    public IEnumerator Init()
    {
        // Loading背景BG
        LoadingTransition.ShowLoadingIcon(true);
        bool bg_loaded = false;
        // Only completion is tracked; the loaded texture is not used here.
        AssetLoader.loadUiBackground("UI_bg_items", delegate(Texture2D texture)
        {
            bg_loaded = true;
        });
        while (!bg_loaded)
        {
            yield return null;
        }
        App.runAtNextFrame(() => 
        {
            LoadingTransition.ShowLoadingIcon(false);

            ParseUpgradeCondition();
        });
    }

    /// <summary>
    /// 建構子
    /// </summary>
    /// <param name="view">畫面control</param>
    public UpgradeHintPresenter(UpgradeHintView view)
    {
        this.view = view;
    }

    private void ParseUpgradeCondition()
    {
        const int MAX_ADICE = 3;
        // The values are copied into an ArrayList so the non-generic PriorityComparer can sort
        // them.
        ArrayList tempList = new ArrayList();
        Dictionary<int, AdvanceTabData> tab = DataStore.AdvanceTab;
        foreach(var kv in tab)
        {
            tempList.Add(kv.Value);
        }
        // Sorting puts lower Priority values first. ArrayList.Sort is not stable, so rows with
        // equal Priority may come in any order. Example: priorities 5, 1, 3 are checked in the
        // order 1, 3, 5.
        tempList.Sort(new PriorityComparer());

        int hint_count = 0;
        for (int i = 0; i< tempList.Count; i++)
        {
            // Rows whose check returns null do not use up one of the three places, so later rows
            // can still fill them.
            if (MAX_ADICE <= hint_count) break;
            var data = (AdvanceTabData) tempList[i];
            var upg_info = CheckCondition((eUpgradeHintKind)data.Idx);
            if (upg_info != null)
            {
                this.view.AddUpgradeHintBtn(upg_info.kind, upg_info);
                hint_count++;
            }
        }
        // The fallback message is visible only when no hint was added.
        this.view.OtherMsg.SetActive(0 == hint_count);
    }

    /// <summary>
    /// Orders AdvanceTabData by ascending Priority, returning -1, 0 or 1. The same reference
    /// compares equal without reading Priority.
    /// </summary>
    public class PriorityComparer : IComparer
    {
        public PriorityComparer()
        {
        }

        int IComparer.Compare(object a, object b)
        {
            AdvanceTabData a2 = a as AdvanceTabData;
            AdvanceTabData b2 = b as AdvanceTabData;

            int result = 0;
            if (a2 == b2) return result;

            int a3 = a2.Priority;
            int b3 = b2.Priority;

            if (a3 > b3)
            {                
                result = 1;
            }
            else if (a3 < b3)
            {
                result = -1;
            }

            return result;
        }
    }
    
    /// <summary>
    /// Maps a table row to its check. OTHER and any unlisted kind give null, so they never produce
    /// a button.
    /// </summary>
    private UpgradeHintInfo CheckCondition(eUpgradeHintKind kind)
    {
        switch(kind)
        {
        // 陣型編成狀態
        case eUpgradeHintKind.FORMATION:
            return this.CheckFormation();

        // 配置裝備
        case eUpgradeHintKind.EQUIP:
            return this.CheckEquip();

        // 夥伴「強化」
        case eUpgradeHintKind.TEAM_STRENGTHEN:
            return this.CheckTeamStrengthen();

        // 夥伴「轉生」
        case eUpgradeHintKind.TEAM_BREAKTHROUGH:
            return this.CheckTeamBreakthrough();

        // 裝備「強化」
        case eUpgradeHintKind.ITEM_STRENGHTEN:
            return this.CheckItemStrengthen();

        // 裝備「突破」
        case eUpgradeHintKind.ITEM_BREAKTHROUGH:
            return this.CheckItemBreakthrough();

        // 有船能升級
        case eUpgradeHintKind.SHIP_UPGRADE:
            return this.CheckShipUpgrade();

        // 有空閒的派遣船
        case eUpgradeHintKind.EXPLORE:
            return this.CheckExplore();

        // 冒險可以完成任務
        case eUpgradeHintKind.QUEST:
            return this.CheckQuest();

        // 其他提示
        case eUpgradeHintKind.OTHER:
            return null;

        default:
            return null;
        }
    }

    /// <summary>
    /// 陣型編成狀態
    /// </summary>
    /// <returns></returns>
    private UpgradeHintInfo CheckFormation()
    {
        UpgradeHintInfo result = null;

        // 空格子檢查
        int slotNo = 0;
        bool emptySolt = false;
        // Only the first six Team entries are scanned, and a zero value marks an empty slot.
        // slotNo keeps the first one found. Example: a Team starting 12, 0, 7 gives slotNo 1.
        for (int i = 0; i < 6; ++i)
        {
            if (DataStore.player.Team[i] == 0)
            {
                slotNo = i;
                emptySolt = true;
                break;
            }
        }

        bool humanCheck = true;
        if (emptySolt)
        {
            // 人類檢查
            foreach (var kv in DataStore.player.Cards)
            {
                var data = kv.Value;
                // A card of Rank 3 or higher qualifies only if its Serial is not already on the
                // team and its RankDownIdx differs from every team member's. This keeps two forms
                // of the same base card from being suggested together. The scan stops at the first
                // qualifying card.
                if(3 <= kv.Value.data.Rank)
                {
                    humanCheck = true;

                    for (int i = 0; i < 6; ++i)
                    {
                        // 重複編制UNITID相同
                        if(data.Serial == DataStore.player.Team[i])
                        {
                            humanCheck = false;
                            break;
                        }

                        // 重複編制進化原IDX相同
                        CardInfo team = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                        if (team != null && data.data.RankDownIdx == team.data.RankDownIdx)
                        {
                            humanCheck = false;
                            break;
                        }
                    }
                    if(humanCheck) break;
                }
            }
        }

        // 條件檢查完畢，設定回傳值
        if (emptySolt && humanCheck)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.FORMATION);
            result.parameter_1 = slotNo;
        }

        return result;
    }

    /// <summary>
    /// 尋找未裝備的裝備品
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    private bool FindUnequipItemInKind(int kind)
    {
        foreach (var kv in DataStore.player.Items)
        {
            var info = kv.Value;

            // An item counts when its Category is 1, its Holder is 0 and its equipment Kind
            // matches. The first such item ends the search.
            if (1 != info.itemData.Category
                || 0 != info.SubData.Holder
                || kind != info.equipmentData.Kind)
            {
                continue;
            }

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// 配置裝備檢查
    /// </summary>
    private UpgradeHintInfo CheckEquip()
    {
        UpgradeHintInfo result = null;

        int  unit_pos  = 0;

        for (int i = 0; i < DataStore.player.Team.Length; i++)
        {
            var unit_guid = DataStore.player.Team[i];
            CardInfo card = DataStore.player.GetCardInfo(unit_guid);
            if (card == null) continue;

            bool unequip = false;
            // The equipment slot index j is passed as the Kind, so slot j is matched against spare
            // items whose equipment Kind equals j. The outer loop breaks at the first team
            // position with such a slot, so the lowest position wins.
            for ( int j = 0; j < card.Equipment.Length; j++)
            {
                var unit_equip_item = card.Equipment[j];
                if (0 == unit_equip_item && FindUnequipItemInKind(j))
                {
                    unequip  = true;
                    unit_pos = i;
                    break;
                }
            }

            if (unequip)
            {
                result           = new UpgradeHintInfo(eUpgradeHintKind.EQUIP);
                result.parameter_1 = unit_pos;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// 從缺少最多等級的角色
    /// </summary>
    private UpgradeHintInfo CheckTeamStrengthen()
    {
        // 「強化」提示基本條件
        UpgradeHintInfo result = null;

        int team_pos = 0;
        int levelLoss = 1; // 不在隊伍中的角色，只需要差一等，就丟出提示
        int masterLv = (int)DataStore.player.Level;
        bool hasCard = false;
        // The walk runs from the last position to the first with a >= comparison, so an equal gap
        // at a lower position replaces the earlier pick and ties go to the lowest position.
        // Example: player level 30 with team levels 25, 28, 25. Position 2 gives gap 5, position
        // 1's gap of 2 is too small, and position 0's gap of 5 ties and wins.
        for (int i = DataStore.player.Team.Length -1; i >= 0 ; i--)
        {
            CardInfo card = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            if (card != null)
            {
                var tempLv = masterLv - card.Lv;
                if (tempLv >= levelLoss)
                {
                    team_pos = i;
                    levelLoss = tempLv;
                    hasCard = true;
                }
            }
        }

        // 是否有可用餵食Card
        bool hasMaterial = false;
        // A hint also needs at least one spare card outside the team that can be used as material,
        // and common material cards do not count.
        foreach (var kv in DataStore.player.Cards)
        {
            var card = kv.Value;
            // 不包含队伍中的夥伴 
            if (DataStore.player.IsTeamMember(card.Serial))
            {
                continue;
            }

            // 不是可用餵食或賣掉角色，代表有被鎖上，不算
            if (!card.CanBeMaterialOrSell())
            {
                continue;
            }

            // 不計入一般餵食素材
            if(card.IsCommonMaterial)
            {
                continue;
            }

            hasMaterial = true;
            break;
        }

        // 條件檢查完畢，設定回傳值
        if (hasCard && hasMaterial)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.TEAM_STRENGTHEN);
            result.parameter_1 = team_pos;
        }

        return result;
    }

    /// <summary>
    /// 尋找Lv條件超標且可進化角色
    /// </summary>
    private UpgradeHintInfo CheckTeamBreakthrough()
    {
        // 「突破」角色基本條件
        UpgradeHintInfo result = null;
        
        // 檢查變數
        int team_pos = 0;       // ▽提示直接指定隊伍位置
        int rank = 0;           // 檢查目標需要相同稀有度
        int lv = 0;             // 前面角色到達rank上升下限時，以玩家等級檢查目標角色lv下限
        bool has_target = false; // 做出提示

        // 檢查所有角色
        for (int i = DataStore.player.Team.Length - 1; i >= 0; i--)
        {
            var unitId = DataStore.player.Team[i];
            var partner = DataStore.player.GetCardInfo(unitId);
            if (partner != null)
            {
                // 轉生檢查
                var ready = RemindManager.instance.CheckPartnerRefineRemind(partner, false);

                // ready && 更高的rank下 && 满足前面角色的等级下限
                if (ready && partner.data.Rank >= rank && partner.Lv >= lv)
                {
                    team_pos = i;
                    rank = partner.data.Rank;
                    lv = partner.Lv;

                    has_target = true;
                }
            }
        }

        // 條件檢查完畢，設定回傳值
        if (has_target)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.TEAM_BREAKTHROUGH);
            result.parameter_1 = team_pos;
        }

        return result;
    }

    /// <summary>
    /// 尋找Lv條件最差且能強化的裝備
    /// </summary>
    private UpgradeHintInfo CheckItemStrengthen()
    {
        // 提示基本條件
        UpgradeHintInfo result = null;
        
        // 檢查變數
        int teamPos = 0;                 // 提示直接指定隊伍位置
        int rank = 0;                    // 檢查標的物需要相同稀有度
        int lv = 1;                      // 裝備等級至少落後主角的等級數
        int masterLv = (int)DataStore.player.Level;
        bool hasTarget = false;          // 做出提示
        ItemInfo item = null;

        // 檢查所有角色
        for (int i = DataStore.player.Team.Length - 1; i >= 0; i--)
        {
            int team_quid = DataStore.player.Team[i];
            CardInfo partner = DataStore.player.GetCardInfo(team_quid);
            if (partner != null)
            {
                // 更高的rank下 && 满足前面角色的等级下限
                List<ItemInfo> all_equip = partner.GetAllEquipItems();
                // Because of the break, each team member contributes at most its first equipped
                // item that passes CheckEquipmentStrengthen and clears both thresholds. The lag
                // threshold lv then rises to that item's gap. Any later pick must lag at least as
                // far and have at least the same BaseRank.
                for(int k = 0; k < all_equip.Count; ++k)
                {
                    ItemInfo info = all_equip[k];

                    if(!RemindManager.instance.CheckEquipmentStrengthen(info))
                        continue;

                    int curLevel = info.SubData.Level;
                    int equip_lv = (int)info.equipmentData.BaseRank;

                    // 裝備等級落後主角至少lv等，且稀有度不低於前面找到的裝備
                    if ((masterLv - curLevel) >= lv &&
                        equip_lv >= rank)
                    {
                        item = info;
                        lv = masterLv - curLevel;
                        rank = equip_lv;
                        hasTarget = true;
                        break;
                    }
                }
            }
        }

        // 條件檢查完畢，設定回傳值
        if (hasTarget)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.ITEM_STRENGHTEN);
            // parameter_1 carries the item's Serial rather than a team position.
            result.parameter_1 = item.Serial;
        }

        return result;
    }

    /// <summary>
    /// 尋找Rank最高裝備
    /// </summary>
    private UpgradeHintInfo CheckItemBreakthrough()
    {
        // 提示基本條件
        UpgradeHintInfo result = null;
        
        // 檢查變數
        int teamPos = 0;                 // 提示直接指定隊伍位置
        int rank = 0;                    // 檢查標的物需要相同稀有度
        int lv = 0;                      // 前面角色到達rank上升下限時，以玩家等級檢查裝備lv下限
        int masterLv = (int)DataStore.player.Level;
        bool hasTarget = false;          // 做出提示
        ItemInfo item = null;

        // 檢查所有角色
        for (int i = DataStore.player.Team.Length - 1; i >= 0; i--)
        {
            int team_quid = DataStore.player.Team[i];
            CardInfo partner = DataStore.player.GetCardInfo(team_quid);
            if (partner != null)
            {
                // 更高的rank下 && 满足前面角色的等级下限
                List<ItemInfo> all_equip = partner.GetAllEquipItems();
                for(int k = 0; k < all_equip.Count; ++k)
                {
                    ItemInfo info = all_equip[k];

                    if(!RemindManager.instance.CheckEquipmentRefineRemind(info))
                        continue;

                    int equip_lv = (int)info.equipmentData.BaseRank;
                    int curLevel = info.SubData.Level;
                    // Follows the same walk as the strengthen check. Here an item must pass
                    // CheckEquipmentRefineRemind and have a BaseRank and current Level at least
                    // those of the current pick, and the first qualifying item per member is
                    // taken.
                    if (equip_lv >= rank && curLevel >= lv)
                    {
                        item = info;
                        lv = curLevel;
                        rank = equip_lv;
                        hasTarget = true;
                        break;
                    }
                }
            }
        }

        // 條件檢查完畢，設定回傳值
        if (hasTarget)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.ITEM_BREAKTHROUGH);
            result.parameter_1 = item.Serial;
        }

        return result;
    }

    /// <summary>
    /// 檢查能升級但未升級的船
    /// </summary>
    private UpgradeHintInfo CheckShipUpgrade()
    {
        // 提示基本條件
        UpgradeHintInfo result = null;

        // Whether a boat qualifies is decided entirely by RemindManager; this hint carries no
        // parameter.
        if (RemindManager.instance.CheckHasBoatCanUpgrade())
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.SHIP_UPGRADE);
        }

        return result;
    }

    /// <summary>
    /// 檢查有閒置中的派遣船
    /// </summary>
    private UpgradeHintInfo CheckExplore()
    {
        // 基本條件
        UpgradeHintInfo result = null;
        PlayerInfo player = DataStore.player;
        
        // 還沒破關1001-5，不需要提示
        if (player.LastClearTagIdx < 1001 ||
              (player.LastClearTagIdx == 1001 && player.LastClearTagNum < 5))
        {
            return result;
        }

        // AP足夠一次派遣
        if (RemindManager.instance.CheckExploreAP())
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.EXPLORE);
        }

        return result;
    }

    /// <summary>
    /// 冒險可以完成任務
    /// </summary>
    private UpgradeHintInfo CheckQuest()
    {
        // 基本條件
        UpgradeHintInfo result = null;

        // AP足夠一次任務
        if (DataStore.player.SP >= 10u)
        {
            result = new UpgradeHintInfo(eUpgradeHintKind.QUEST);
        }

        return result;
    }
}
