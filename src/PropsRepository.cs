/*
 * Builds the bag screens' lists from the player's items and cards in DataStore.player, each getter
 * keeping one group, applying an optional rank or kind filter and sorting the result. Fragment
 * lists share one comparer that puts fragments already at their combination count first and lets a
 * per-type callback order by the combined target's rarity and ID. The equipment and card-sell
 * methods forward to ServerProxy and, on success, recompute the stats of the card holding the
 * changed item before calling back. The battle-end methods chain a story, a message box and a
 * stage detail view for cards in DataStore.launchFStageCards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit repository.
///
/// リポジトリパターンで実装します。
/// 具象型クラスメンバにModelの在庫一覧リストを持つ。
/// (派生クラスでは、Modelストレージをデータベースでやる場合、ローカルストレージの可変長の場合等、差し替えが出来るように設計)
///
/// </summary>
public class PropsRepository : IPropsRepository
{
    #region Sort ...


    /// <summary>
    /// 素材フラグメントアイテムを並び替える基本処理
    /// </summary>
    /// <returns>The card fragment list.</returns>
    /// <param name="a">Item a.</param>
    /// <param name="b">Item b.</param>
    private int SortCommonFragmentList(ItemInfo a, ItemInfo b, Func<FragmentData, FragmentData, int> act)
    {
        //カード合成数に対して所持している数なのかどうか
        bool aIsCollection = false;
        bool bIsCollection = false;

        //フラグメントデータ
        FragmentData fragA = DataStore.GetFragmentData(a.ID);
        // Both fragments are read without a null check, so each item passed in must have fragment
        // data; the list builders using these comparers only add items whose GetFragmentData
        // result was not null.
        FragmentData fragB = DataStore.GetFragmentData(b.ID);

        //それぞれ合成数に達しているか確認
        if (a.Num >= fragA.CombinationNum)
        {
            aIsCollection = true;
        }
        if (b.Num >= fragB.CombinationNum)
        {
            bIsCollection = true;
        }

        // A fragment counts as collected when its Num reaches CombinationNum. Collected ones sort
        // first: with a.Num 5 of 5 and b.Num 3 of 10 the result is -1. When both or neither are
        // collected the callback decides, and with no callback the result is 0.
        if (aIsCollection && bIsCollection)
        {
            if(act!=null)
            {
                return act(fragA, fragB);
            }
        }
        else if (aIsCollection && !bIsCollection)
        {
            return -1;
        }
        else if (!aIsCollection && bIsCollection)
        {
            return 1;
        }

        if (act != null)
        {
            return act(fragA, fragB);
        }
        return 0;
    }
    /// <summary>
    /// Orders character fragments by the Rank of the card each one combines into, highest first,
    /// then by item ID; Rank 5 against Rank 3 returns -1, so the Rank 5 fragment comes first.
    /// </summary>
    private int SortCardFragmentList(ItemInfo a, ItemInfo b)
    {
        return SortCommonFragmentList(a, b, (fragA, fragB) =>
        {
            //データを持ってくる
            //ここだけCharacterDataを使用するのは、フラグメントではレアリティ情報がなく
            //引用元のデータを辿る必要があるため
            CardData cardA = DataStore.GetCardData(fragA.CombinationID);
            CardData cardB = DataStore.GetCardData(fragB.CombinationID);

            //レアリティ比較
            if (cardA.Rank > cardB.Rank)
            {
                return -1;
            }
            else if (cardA.Rank < cardB.Rank)
            {
                return 1;
            }

            //レアリティが一緒だったら ID順
            return SortPropsListByID(a, b);
        });

    }

    /// <summary>
    /// Same pattern as the card version, but rarity is the BaseRank of the equipment named by
    /// CombinationID.
    /// </summary>
    private int SortEquipFragmentList(ItemInfo a, ItemInfo b)
    {
        return SortCommonFragmentList(a, b, (fragA, fragB) =>
        {
            EquipmentData equipA = DataStore.GetEquipmentData(fragA.CombinationID);
            EquipmentData equipB = DataStore.GetEquipmentData(fragB.CombinationID);
            
            //レアリティ比較
            if (equipA.BaseRank > equipB.BaseRank)
            {
                return -1;
            }
            else if (equipA.BaseRank < equipB.BaseRank)
            {
                return 1;
            }

            //レアリティが一緒だったら ID順
            return SortPropsListByID(a, b);
        });
    }

    /// <summary>
    /// Rarity here is the Rare value of the ItemData named by CombinationID, higher first, with
    /// ties going to item ID.
    /// </summary>
    private int SortItemFragmentList(ItemInfo a, ItemInfo b)
    {
        return SortCommonFragmentList(a, b, (fragA, fragB) =>
        {
            //データを持ってくる
            //ここだけCharacterDataを使用するのは、フラグメントではレアリティ情報がなく
            //引用元のデータを辿る必要があるため
            ItemData itemA = DataStore.GetItemData(fragA.CombinationID);
            ItemData itemB = DataStore.GetItemData(fragB.CombinationID);

            //レアリティ比較
            if (itemA.Rare > itemB.Rare)
            {
                return -1;
            }
            else if (itemA.Rare < itemB.Rare)
            {
                return 1;
            }

            //レアリティが一緒だったら ID順
            return SortPropsListByID(a, b);
        });
    }


    /// <summary>
    /// Ascending item ID, e.g. 10 against 20 gives -1. Comparing instead of subtracting keeps very
    /// large or negative IDs from overflowing the result.
    /// </summary>
    private int SortPropsListByID(ItemInfo a, ItemInfo b)
    {
        if (a.ID > b.ID)
        {
            return 1;
        }
        else if (a.ID < b.ID)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Order of categories is 2, then 7, then 0, then 5, and items in the same category go by ID.
    /// Any other category goes after 2 and 7 and before 0 and 5, and returns 0 against another such category.
    /// </summary>
    private int SortPropsDataList(ItemInfo a, ItemInfo b)
    {
        //カテゴリが同じ時はID順
        if (a.itemData.Category == b.itemData.Category)
        {
            // Equal categories must be handled first, because each case below assumes b is in a
            // different category; that is why category 2 can simply return -1.
            return SortPropsListByID(a, b);
        }
        
        //以下設計
        //Category 2:アイテム　・・・1、
        //Category 7:ブリーチ ・・・2
        //Category 0:設計図　 ・・・3
        //Category 5:部品　 ・・・4
        //それ以外は、現在なし
        
        switch(a.itemData.Category)
        {
            case 2: //アイテムは優先
                return -1;
            case 7:  //ブリーチ
                //アイテムの次
                if(b.itemData.Category == 2)
                {
                    return 1;
                }
                return -1;
            // Category 0 beats only category 5; against 2, 7 or an unlisted category it returns 1.
            case 0://設計図　部品より前
                if(b.itemData.Category == 5)
                {
                    return -1;
                }
                return 1;
            case 5:
                // Category 5 is last against every other category, listed or not.
                return 1;
            default:
                if (b.itemData.Category == 2 || b.itemData.Category == 7
                    || b.itemData.Category == 0 || b.itemData.Category == 5)
                {
                    // Swapping the arguments and negating reuses the listed category's case, so
                    // both directions agree: for a = 3 and b = 7, the swapped call returns -1 and
                    // this returns 1.
                    return -SortPropsDataList(b, a);
                }
                return 0;
        }
    }


    #endregion
    #region FilterTag...

    private bool IsEquipFilter(BagFilterSelection curFilterKind, int curFilterParamIdx, EquipmentData equipmentData)
    {
        // A missing equipment record never matches, even for the All filter.
        if (equipmentData == null)
        {
            return false;
        }

        switch (curFilterKind)
        {
            case BagFilterSelection.All:		//! 指定なし
                return true;
				
            // The index is compared with BaseRank minus one: index 0 selects BaseRank 1 and index
            // 2 selects BaseRank 3.
            case BagFilterSelection.Rank:		//! レアリティ
                if (equipmentData.BaseRank == curFilterParamIdx + 1)
                {
                    return true;
                }
                break;
				
            // Kind is compared to the index with no offset.
            case BagFilterSelection.Kind:       //! 種別
                if (equipmentData.Kind == curFilterParamIdx)
                {
                    return true;
                }
                break;
        }

        // Reached by a failed Rank or Kind test or by any other selection value.
        return false;
    }

    private bool IsCardFilter(BagFilterSelection curFilterKind, int curFilterParamIdx, CardData cardData)
    {
        if (cardData == null)
        {
            return false;
        }
        
        // Same rules as IsEquipFilter: null data never matches, Rank is tested against the index
        // plus one and Kind is tested against the card's Job.
        switch (curFilterKind)
        {
            case BagFilterSelection.All:		//! 指定なし
                return true;
                
            case BagFilterSelection.Rank:		//! レアリティ
                if (cardData.Rank == curFilterParamIdx + 1)
                {
                    return true;
                }
                break;
                
            case BagFilterSelection.Kind:       //! 種別
                if (cardData.Job == curFilterParamIdx)
                {
                    return true;
                }
                break;
        }

        return false;
    }
    #endregion


    /// <summary>
    /// Only categories 2, 3, 7, 0 and 5 are kept, and items with no itemData are skipped. Category
    /// 3 has no case in SortPropsDataList, so it is placed between categories 7 and 0.
    /// </summary>
    public List<ItemInfo> GetPropDataList()
    {
        List<ItemInfo> ret = new List<ItemInfo>();
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;
            
            if (item.itemData == null)
            {
                continue;
            }
            // Category 1 equipment and category 4 fragments are not listed here; they have their
            // own getters below.
            if (item.itemData.Category == 2
				||	item.itemData.Category == 3
				|| item.itemData.Category == 7
                || item.itemData.Category == 0
				|| item.itemData.Category == 5)
            {
                ret.Add(item);
            }
        }
        //アイテムを先に表示
        ret.Sort(SortPropsDataList);
        return ret;
    }

    /// <summary>
    /// 素材カードアイテムリストを取得する   (Assets/Scripts/BattleStates/DataProviders/BagData)
    /// </summary>
    /// <returns>The material data list.</returns>
    public List<ItemInfo> GetMaterialDataList()
    {
        // Only category 4 items whose fragment data has FragmentKind Prop or Stage are kept. They are
        // sorted so that fragments that have reached their combination count come first.
        List<ItemInfo> ret = new List<ItemInfo>();

        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;

            if (item.itemData == null)
            {
                continue;
            }
            
            if(item.itemData.Category != 4)
            {
                continue;
            }

            //素材
            FragmentData fragData = DataStore.GetFragmentData(item.ID);
            if (fragData == null)
            {
                continue;
            }
            
            //素材かメダルのみ格納
            if (fragData.FragmentKind == (byte)FragmentType.Prop
				|| fragData.FragmentKind == (byte)FragmentType.Stage)
            {
                ret.Add(item);
            }
        }
        
        //見やすさのために、ソートはID順
        ret.Sort(SortItemFragmentList);

        // Past the combination test, the order is higher Rare of the combined item, then lower
        // item ID.
        return ret;
    }

    /// <summary>
    /// 売却可能なアイテムリストを取得
    /// </summary>
    /// <returns>The sell item list.</returns>
    public List<ItemInfo> GetSellDataList()
    {
        List<ItemInfo> ret = new List<ItemInfo>();
        
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;
            
            // Same categories as the prop list plus fragments (4), minus category 3; equipment (1)
            // has its own sell list. The result is sorted by plain ascending ID, with no category
            // grouping.
            if (item.itemData.Category == 2 ||
				item.itemData.Category == 4 ||
				item.itemData.Category == 7 ||
                item.itemData.Category == 0 ||
                item.itemData.Category == 5)
            {
                if (item.itemData.Price > 0)//売却価格が１以上のもの
                {
                    ret.Add(item);
                }
            }
        }
        
        //見やすさのために、ソートはID順
        ret.Sort(SortPropsListByID);
        
        return ret;
    }

    #region CardData

    /// <summary>
    /// 所持装備カードリストを取得
    /// </summary>
    public List<CardInfo> GetCardList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        List<CardInfo> ret = new List<CardInfo>();
        CardInfo firstCard = null;
        foreach (var card in DataStore.player.Cards)
        {
			// When newbie is 22 or 23, the first card met with RankDownIdx 1013001 is set aside
			// before filtering, so it appears even if the filter would drop it; later cards with
			// that value go through the normal path.
			if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23)
			{//カードのみだからシリアルで判別
				if (firstCard == null && card.Value.data.RankDownIdx == 1013001)
				{
					firstCard = card.Value.clone();
					continue;
				}
			}
			
            if(!IsCardFilter(curFilterKind, curFilterParamIdx, card.Value.data))
            {
                continue;
            }
            
            ret.Add(card.Value.clone());
        }
        
        // The held-out card is inserted after sorting, so it always sits at index 0 rather than in
        // SortCardBest order.
        ret.Sort(CardDataController.SortCardBest);
		if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23)
		{
			if (firstCard != null)
			{
				ret.Insert(0, firstCard);
			}
		}
        return ret;
    }
    
    /// <summary>
    /// 所持素材カードリストを取得
    /// </summary>
    public List<ItemInfo> GetCardMaterialList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        // Only category 4 items with FragmentKind Character are kept. The filter is applied to the card
        // the fragment combines into; when there is no card data, IsCardFilter returns false and
        // the item is dropped.
        List<ItemInfo> ret = new List<ItemInfo>();
        
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;
            if (item.itemData == null)
            {
                continue;
            }
            
            if (item.itemData.Category != 4)
            {
                continue;
            }

            //素材
            FragmentData fragData = DataStore.GetFragmentData(item.ID);

            if (fragData == null)
            {
                continue;
            }
            
            //アイテムのみ格納
            if (fragData.FragmentKind != (byte)FragmentType.Character)
            {
                continue;
            }
            
            CardData cardData = DataStore.GetCardData(fragData.CombinationID);
            
            //絞り込み
            if (!IsCardFilter(curFilterKind, curFilterParamIdx, cardData))
            {
                continue;
            }

            ret.Add(item);
        }
        
        // Collected fragments first, then higher Rank of the combined card, then lower item ID.
        ret.Sort(SortCardFragmentList);

        return ret;
    }


    /// <summary>
    /// 売却可能なカードリストを取得
    /// </summary>
    /// <returns>The sell card list.</returns>
    public List<CardInfo> GetCardSellList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        List<CardInfo> ret = new List<CardInfo>();
        
        // A card is listed only if it is not a team member, passes CanBeMaterialOrSell, is not of
        // Job ELEM_MAGIC and passes the filter, checked in that order. The list is sorted with
        // SortCardWorst, where the owned-card list uses SortCardBest.
        foreach (KeyValuePair<int, CardInfo> pair in DataStore.player.Cards)
        {
            CardInfo card = pair.Value.clone();

			//選出されている場合
			if(DataStore.player.IsTeamMember(card.Serial))
			{
				continue;
			}
			
            //出品可能なカードは最初の一枚を除く
            if(!card.CanBeMaterialOrSell())
            {
                continue;
            }
            
            
            //禁忌クオーレと旧型ドゥランさん判定 20160213
            if(card.data.Job == (int)eJOB.ELEM_MAGIC)
            {
                continue;
            }
            
            //絞り込み
            if (!IsCardFilter(curFilterKind, curFilterParamIdx, pair.Value.data))
            {
                continue;
            }            
            ret.Add(card.clone());
        }
        
        //見やすさのために、ソートはレアリティ順=MaxXP順
        ret.Sort(CardDataController.SortCardWorst);

        return ret;
    }
    #endregion

    #region Equip

    /// <summary>
    /// 所持装備リストを取得
    /// </summary>
    public List<ItemInfo> GetEquipList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        List<ItemInfo> ret = new List<ItemInfo>();
        
        
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            // Only category 1 items that also carry equipmentData reach the filter.
            if (pair.Value.itemData == ItemData.Null || pair.Value.itemData.Category != 1)
            {
                continue;
            }
            
            if (pair.Value.equipmentData == null)
            {
                continue;
            }
            
            //絞り込み
            if (!IsEquipFilter(curFilterKind, curFilterParamIdx, pair.Value.equipmentData))
            {
                continue;
            }
            
            ret.Add(pair.Value);
        }

        ret.Sort(CardDataController.SortBagEquipList);
        return ret;
    }
 
 
    /// <summary>
    /// 素材装備リストを取得
    /// </summary>
    public List<ItemInfo> GetEquipMaterialList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        // Keeps only category 4 items with FragmentKind Equipment. The filter is applied to the equipment
        // the fragment combines into.
        List<ItemInfo> ret = new List<ItemInfo>();
        
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;
            if (item.itemData == null)
            {
                // Items lacking item data are logged with their ID and skipped rather than
                // stopping the list.
                Util.Log("itemData Data is Null! ID = {0}", item.ID);
                continue;
            }
            
            if (item.itemData.Category != 4)
            {
                continue;
            }
            
            FragmentData fragData = DataStore.GetFragmentData(item.ID);
            if (fragData == null)
            {
                Util.Log("Fragment Data is Null! ID = {0}", item.ID);
                continue;
            }
            
            if (fragData.FragmentKind != (byte)FragmentType.Equipment)
            {
                continue;
            }

            // If the combined equipment is not found, equipData is null and IsEquipFilter rejects
            // it, so such fragments are dropped without a log.
            EquipmentData equipData = DataStore.GetEquipmentData(fragData.CombinationID);

            //絞り込み
            if (!IsEquipFilter(curFilterKind, curFilterParamIdx, equipData))
            {
                continue;
            }
            
            ret.Add(item);
        }
        
        // Collected fragments first, then higher BaseRank of the combined equipment, then lower
        // item ID.
        ret.Sort(SortEquipFragmentList);
        
        return ret;
    }

    /// <summary>
    /// 売却可能な装備リストを取得
    /// </summary>
    /// <returns>The sell equip list.</returns>
    public List<ItemInfo> GetEquipSellList(BagFilterSelection curFilterKind, int curFilterParamIdx)
    {
        List<ItemInfo> ret = new List<ItemInfo>();
        
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            ItemInfo item = pair.Value;
            if (item.itemData == null)
            {
                Util.Log("itemData Data is Null! ID = {0}", item.ID);
                continue;
            }
            
            // Only category 1 equipment is considered; below, a Holder above zero, the key used
            // elsewhere to fetch the holding card, keeps the item out of the sell list.
            if (item.itemData.Category != 1)
            {
                continue;
            }
            
            //装備しているものはダメ
            if (item.SubData.Holder > 0)
            {
                continue;
            }
            
            //絞り込み
            if (!IsEquipFilter(curFilterKind, curFilterParamIdx, pair.Value.equipmentData))
            {
                continue;
            }
            
            // Items without equipmentData fail IsEquipFilter above and never reach this Add.
            ret.Add(item);
        }
        
        ret.Sort(CardDataController.SortEquipmentWorst);
        
        return ret;
    }
    #endregion

    public List<ItemInfo> GetEquipListData(CardInfo info, int partIdx)
    {
        // Lists the equipment a card can put into part slot partIdx. Parts 0 to 2 each map to the
        // equipment Kind of the same number, and every part from 3 up maps to Kind 3, so partIdx 4
        // lists Kind 3 items. IsChangeEquipment supplies what the card already wears, which
        // CheckEquipShow uses to hide candidates.
        ItemInfo selfinfo;
        ItemInfo[] equiped;

        //装備差分 20160204
        IsChangeEquipment(info, partIdx, out equiped, out selfinfo);

        // 装備道具の種類特定
        int equipIdx = partIdx;
        if (equipIdx >= 3)
        {
            equipIdx = 3;
        }

        //道具一覧を生成
        List<ItemInfo> ret = new List<ItemInfo>();

        // An empty inventory returns the empty list before any lookup.
        if (DataStore.player.Items.Count == 0) return ret;

        //引っ掛けて持ってくる
        foreach (KeyValuePair<int, ItemInfo> pair in DataStore.player.Items)
        {
            if (pair.Value.itemData == null || pair.Value.itemData.Category != 1)
            {
                continue;
            }
            if (pair.Value.equipmentData == null)
            {
                Util.Log("EquipmentData ID = {0} is null", pair.Value.ID);
                continue;
            }
            if (pair.Value.equipmentData.Kind != equipIdx)
            {
                continue;
            }

            //判定
            if (!CheckEquipShow(partIdx, equiped, pair.Value))
            {
                continue;
            }

            ret.Add(pair.Value.clone());
        }

        // Candidates that survive the worn-item test are sorted with SortCardEquipList.
        ret.Sort(CardDataController.SortCardEquipList);
        return ret;
    }
    /// <summary>
    /// 表示しているかのチェック
    /// </summary>
    /// <returns><c>true</c>, if equip show was checked, <c>false</c> otherwise.</returns>
    /// <param name="partIdx">Part index.</param>
    /// <param name="cur">Current.</param>
    /// <param name="target">Target.</param>
    private bool CheckEquipShow(int partIdx, ItemInfo[] cur, ItemInfo target)
    {
        //param チェック
        if (cur == null || target == null)
        {
            // Missing inputs hide the target.
            return false;
        }
        
        // For Kind 3 targets, a matching ID in a different slot always hides the target, while in
        // the slot being edited it hides only when both share the same positive Holder. With
        // partIdx 4 and cur[0] holding ID 50, a Kind 3 target with ID 50 is hidden because 4 is
        // not 3 + 0.
        for (int i = 0; i < cur.Length; ++i)
        {
            //cur[i] == null は、チップを装備していないということ
            if (cur[i] == null)
            {
                continue;
            }
            
            //チップはタブを見て判別する
            if (target.equipmentData.Kind == 3)
            {
                //Id同じものを持っていて、
                if (cur[i].ID == target.ID)
                {
                    //見ているチップの場所がパートのタブ番号が同じ時
                    if (partIdx == 3 + i)
                    {
                        //装備されているアイテム「使用しているEquipIdは、０以上」で「比較対象と同じもの」を装備している時
                        if (cur[i].SubData.Holder > 0 && cur[i].SubData.Holder == target.SubData.Holder)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Other kinds hide a target only when the current item has the same ID and the
                // same nonzero Holder.
                if (cur[i].ID == target.ID)
                {
                    if (cur[i].SubData.Holder != 0
                        && cur[i].SubData.Holder == target.SubData.Holder)
                    {
                        return false;
                    }
                }
            }

        }
        
        // No slot ruled the target out, so it is shown.
        return true;
    }
    
    /// <summary>
    /// 装備差分のチェック
    /// </summary>
    /// <returns><c>true</c>, if change equipment was ised, <c>false</c> otherwise.</returns>
    /// <param name="info">Info.</param>
    /// <param name="partIdx">Part index.</param>
    private bool IsChangeEquipment(CardInfo info, int partIdx, out ItemInfo[] baseIDAy, out ItemInfo selfinfo)
    {
        // The array always has three entries, all null until filled, so callers can index 0 to 2
        // without checking.
        baseIDAy = new ItemInfo[3];
        for (int i = 0; i < baseIDAy.Length; ++i)
        {
            baseIDAy[i] = null;
        }
        // Without a card there is nothing equipped: selfinfo is null and the result false.
        if (info == null)
        {
            selfinfo = null;
            return false;
        }
        
        selfinfo = info.GetEquipItem(partIdx);
        bool ret = false;
        // The result is true only when the slot holds an item whose ID is zero or more.
        if (selfinfo == null || selfinfo.ID < 0)
        {
            ret = false;
        }
        else
        {
            ret = true;
        }
        
        // For chip parts the array follows slots 3 to 5 by offset, so baseIDAy[1] holds slot 4;
        // slots with no item or ID 0 stay null. Other parts only fill index 0 with the item in
        // that part.
        if (partIdx > 2)
        {
            //チップの場合は、チップ４～６が対象
            for (int i = 0; i < 3; ++i)
            {
                var info2 = info.GetEquipItem(i + 3);
                if (info2 == null || info2.ID == 0)
                {
                    continue;
                }
                baseIDAy[i] = info2;
            }
        }
        else if (selfinfo != null)
        {
            baseIDAy[0] = selfinfo;
        }
        
        return ret;
    }
    /// <summary>
    /// Sends装備合成リクエストSever proxy
    /// </summary>
    /// <returns>The equipment refine request.</returns>
    /// <param name="act">Act.</param>
    public void SetEquipmentRefine(int serial, int materialserial, Action SuccessAct, Action failureAct)
    {
        // The item is looked up by serial and its equipmentData read with no null check, so serial
        // must name owned equipment.
        ItemInfo seleteItem = DataStore.player.GetItemInfo(serial);
        // Cost depends on the item's BaseRank and current RankValue; the coin check runs first, so
        // a shortage message appears even when no material was chosen.
        int needCost = DataStore.GetEquipRefineCost(seleteItem.equipmentData.BaseRank, seleteItem.SubData.RankValue);
        if (DataStore.player.GameCoin < needCost)
        {
            CentralMsg.ShowMsg(GlobalString.GameCoinNotEnough, null);
            return;
        }

        // A material serial of -1 or a RankValue already at the limit ends the call silently, with
        // neither callback invoked.
        if (materialserial == -1 || seleteItem.SubData.RankValue == CardDataController.RankValueLimit(seleteItem.equipmentData))
        {
            return;
        }
        
        ServerProxy.refineItem(serial, materialserial, (result) =>
        {
            // On success the holder card, if any, has its equipment values recalculated from all
            // of its equipped items before SuccessAct runs, so the callback sees updated stats.
            if (result == Result.SUCCESS)
            {
                //ランクが変化しているので、装備当人のカードのデータを更新
                if (seleteItem.SubData.Holder > 0)
                {
                    CardInfo card = DataStore.player.GetRealCardInfo(seleteItem.SubData.Holder);
                    if (card != null)
                    {
                        card.ReCalculateEquipmentValues(card.GetAllEquipItems());
                    }
                }
                
                //成功した場合
                if (SuccessAct != null)
                {
                    SuccessAct();
                }
            }
            else
            {
                if (failureAct != null)
                {
                    failureAct();
                }
            }
        });
    }

    /// <summary>
    /// Sends装備合成リクエストSever proxy
    /// </summary>
    /// <returns>The equipment refine request.</returns>
    /// <param name="act">Act.</param>
    public void SetEquipmentRefineSp(int serial, Action act)
    {            
        // No local cost or limit checks are made here; the server reply decides. On failure
        // nothing is called back.
        ServerProxy.itemRankUp(serial, (result,cost) =>
        {
            if (result == Result.SUCCESS)
            {
                // The item is fetched again inside the reply handler, so the recalculation uses
                // the current store entry.
                ItemInfo seleteItem = DataStore.player.GetItemInfo(serial);
                if (seleteItem.SubData.Holder > 0)
                {
                    CardInfo card = DataStore.player.GetRealCardInfo(seleteItem.SubData.Holder);
                    if (card != null)
                    {
                        card.ReCalculateEquipmentValues(card.GetAllEquipItems());
                    }
                }
                

                //成功した場合
                if (act != null)
                {
                    act();
                }
            }
        });
    }
    
    /// <summary>
    /// Sends装備レベルアップServer proxy
    /// </summary>
    /// <returns>The card level up request.</returns>
    /// <param name="act">Act.</param>
    public void SetEquipmentLvUp(int serial, bool auto, Action<int,ushort[]> act)
    {
        // auto is forwarded unchanged to the server. On success act gets the cost and nextStep
        // array from the reply; on failure it is not called.
        ServerProxy.upgradItemLv(serial, auto, (result,cost,nextStep) =>
        {
            if (result == Result.SUCCESS)
            {
                ItemInfo seleteItem = DataStore.player.GetItemInfo(serial);
                // A null item skips the recalculation but still lets act run.
                if (seleteItem != null)
                {
                    //ランクが変化しているので、装備当人のカードのデータを更新
                    if (seleteItem.SubData.Holder > 0)
                    {
                        CardInfo card = DataStore.player.GetRealCardInfo(seleteItem.SubData.Holder);
                        if (card != null)
                        {
                            card.ReCalculateEquipmentValues(card.GetAllEquipItems());
                        }
                    }
                }
                
                //成功した場合
                if (act != null)
                {
                    act(cost,nextStep);
                }
            }
        });
    }
    

    #region カード売却 ...

    /// <summary>
    /// カードの売却
    /// </summary>
    /// <returns>The card sell controller.</returns>
    /// <param name="cardSerialAy">Card serial ay.</param>
    /// <param name="act">Act.</param>
    public void SetCardSellServerProxy(int[] cardSerialAy, Action<ItemGroup[]> act)
    {
        // A null items array returns before result is checked, so act runs only when the sale
        // succeeds and items were returned.
        ServerProxy.cardSell(cardSerialAy, (result, items) =>
        {
            if (items == null)
            {
                Debug.Log("item == null");
                return;
            }
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act(items);
                }
            }
        });
    }

    #endregion

    #region for battle end...

    public void ShowBattleEndFriendStageInfo()
    {
        // Nothing is shown when launchFStageCards is null or empty.
        if (DataStore.launchFStageCards == null || DataStore.launchFStageCards.Count == 0)
        {
            return;
        }

        // A single card goes through OpenStage, whose message can lead on to the stage detail
        // view; several cards are shown one after another from index 0 with OK-only messages and
        // no stage jump.
        if (DataStore.launchFStageCards.Count == 1)
        {//一枚 
            CardInfo card = new CardInfo();
            card.ID = DataStore.launchFStageCards[0].card;
            if (card == null)
            {
                return;
            }
            // The card passed on is a fresh CardInfo with only its ID set from the first entry's
            // card field, together with that entry's stage.
            OpenStage(card, DataStore.launchFStageCards[0].stage, null);
        }
        else
        {//複数枚
            SetMultiFriendStageMsg(0);
        }
    }
    
    public void OpenStage(CardInfo cardinfo, int launched, Action goToStageAct)
    {
        // The lambda runs when the message box fires its action: goToStageAct first, then the
        // stage detail view. When newbie is not 99, RenewChapterStep and the view are deferred to
        // the next frame through App.runAtNextFrame; otherwise the view opens at once.
        SetFriendStageMsg(cardinfo, launched, () =>
                          {
                              if (goToStageAct != null)
                              {
                                  goToStageAct();
                              }
		                      //20160228
		                      if(DataStore.player.newbie != 99)
		                      {
				                  App.runAtNextFrame(() =>
				                                    {
                        			          	      NewbieView.RenewChapterStep();
				                                      CreateStageDetailView(cardinfo);
				                                      });
		                      }
		                      else
		                      {
		                          CreateStageDetailView(cardinfo);
		                      }
                          });
    }
    
    /// <summary>
    /// ステージ情報表示メッセージボックスプレイ
    /// ストーリーと並行して流したいので、作戦地域データ簿設けました
    /// 作戦地域参照で問題なしおｋ
    /// </summary>
    private void SetFriendStageMsg(CardInfo cardinfo, int launched, Action goToStageAct)
    {
        // A launched value of 0 returns before any story or message, so goToStageAct is never run.
        if (launched == 0)
        {
            return;
        }
        //マクシマム時は、7
        int chatid = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, 3);
        // The story index comes from the card's ChatIdx and FriendshipPoint with 3 as the third
        // argument; the stage message is shown only after that story finishes.
        StoryView.PlayStory(chatid, () =>
        {
            QuestStageTag stageTag = DataStore.GetQuestStageTag(launched);
            // Without a stage tag the message has an empty stage name and no action, so the
            // go-to-stage path cannot start.
            if (stageTag == null)
            {//無し
				string btnStr;
				if (DataStore.player.newbie != 99)
				{
					btnStr = GlobalString.Ok;
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty)
                                    	, null
                                    	, null
                                    	, SimpleMsgBox.eMsgStyle.MS_OK
                                    	, string.Empty
                                    	, btnStr
                                    	, true);
				}
				else
				{
					btnStr = GlobalString.Ok;
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty)
                                    	, null
                                    	, null
                                    	, SimpleMsgBox.eMsgStyle.MS_OK
                                    	, string.Empty
                                    	, btnStr
                                    	, false);
				}
            }
            else
            {//存在する時
				//20160228
				if (DataStore.player.newbie != 99)
				{
					// With a tag, the GoNow button runs goToStageAct. Newbie 99 gets an OK/Cancel
					// box with an extra Ok label and false as the last argument; other values get
					// a single-button box with true.
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, stageTag.Name)
                                	, goToStageAct
                                	, null
                                	, SimpleMsgBox.eMsgStyle.MS_OK
                                 	, string.Empty
                                 	, GlobalString.Button_GoNow
                                 	, true);
				}
				else
				{
					SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, stageTag.Name)
                                	, goToStageAct
                                	, null
                                	, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL
                                 	, GlobalString.Ok
                                 	, GlobalString.Button_GoNow
                                 	, false);
				}
            }
        }, false);//閉じないよー。
    }

    private void SetMultiFriendStageMsg(int idx)
    {
        // Stops when the list is gone or idx has run past its end.
        if (DataStore.launchFStageCards == null || idx >= DataStore.launchFStageCards.Count)
        {
            return;
        }
        CardInfo cardinfo = new CardInfo();
        cardinfo.ID = DataStore.launchFStageCards[idx].card;
        if (cardinfo == null)
        {
            return;
        }
        //マクシマム時は、7
        int chatid = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, 3);
        StoryView.PlayStory(chatid, () =>
                                     {
            QuestStageTag stageTag = DataStore.GetQuestStageTag(DataStore.launchFStageCards[idx].stage);
            // Each OK advances idx and calls this method again, so cards play strictly in
            // sequence, each only after the previous message's action fires: with three cards, OK
            // on index 2 raises idx to 3 and ends the chain.
            Action okAct = () =>
            {
                idx++;
                if (idx >= DataStore.launchFStageCards.Count)
                {
                    return;
                }
                SetMultiFriendStageMsg(idx);
            };
            // Both branches use OK-only boxes with okAct; they differ only in whether the stage
            // name is filled in.
            if (stageTag == null)
            {//無し
                SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, string.Empty)
                                     , okAct
                                     , null
                                     , SimpleMsgBox.eMsgStyle.MS_OK
                                     , GlobalString.Ok
                                     , string.Empty
                                     , false);
            }
            else
            {//存在する時
                SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_FriendStage, stageTag.Name)
                                     , okAct
                                     , null
                                     , SimpleMsgBox.eMsgStyle.MS_OK
                                     , GlobalString.Ok
                                     , string.Empty
                                     , false);
            }
        }, false);//閉じないよー。
        
    }
    
    //目的の戦場があるステージにスライドさせる 20160228
    public void CreateStageDetailView(CardInfo cardinfo)
    {
        // Opens the detail view for the first questStageData entry, in dictionary order, whose
        // TagID equals the card's FriendStage; with no match nothing opens.
        int tagID = cardinfo.data.FriendStage;
        
        foreach (var quest in DataStore.questStageData)
        {
            if (quest.Value.TagID == tagID)
            {
                QuestStageDetailView.Create(quest.Key);
                return;
            }
        }
    }
    #endregion
}
