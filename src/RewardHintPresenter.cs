/*
 * Turns a list of reward item groups into display records and hands them to the reward view in one
 * call. The constructor does all the work, so creating the presenter is enough to fill the view,
 * and a null list leaves the view untouched. Each entry is classified by its item data as
 * fragment, equipment, prop or card. Each branch fills in the name, icon, icon kind, frame
 * category and count text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励提示界面的Presenter
/// </summary>
public class RewardHintPresenter
{
    private IRewardHint view;

    public RewardHintPresenter(IRewardHint view, List<ItemGroup> list)
    {
        this.view = view;
        SetListData(list);
    }

    private void SetListData(List<ItemGroup> list)
    {
        if (list == null)
        {
            return;
        }
        List<RewardHintData> rewardDataList = new List<RewardHintData>();
        for (int i = 0; i < list.Count; i++)
        {
            RewardHintData hintData = new RewardHintData();
            ItemData itemData = DataStore.GetItemData(list[i].ID);
            // An ID with no item record is treated as a card ID, so card rewards share the list
            // with items.
            if (!itemData.IsNull)
            {
                if (itemData.Category == 4)
                {//碎片
                    hintData = GetFragmentReward(itemData);
                	// Fragments get their count here because GetFragmentReward sets none. Zero or
                	// negative counts show as an empty string.
                	hintData.Num = list[i].Num>0?list[i].Num.ToString():string.Empty;
					hintData.isFragment = true;
                }
                else if (itemData.Category == 1)
                {
                    // Equipment entries never show a count, even when the group has one.
                    hintData = GetEquipmentReward(itemData);
                }
                else
				{//道具
					hintData = GetPropReward(itemData,list[i].Num);
                }
            }
            else
            {//卡牌
                hintData = GetCardReward(list[i].ID);
            }
            rewardDataList.Add(hintData);
        }
        view.CreateChild(rewardDataList);
    }

    private RewardHintData GetFragmentReward(ItemData itemData)
    {
        RewardHintData fragmentData = new RewardHintData();

        ResourceMgr.IconKind kind;
        string texname;
        eFrameSpKind framekind;
        byte skilllev;
        string name;
        // Only the kind, texture, level and name outputs are used. framekind is discarded, and the
        // frame category comes from skilllev.
        CardDataController.SetItemTextureWithFrame(itemData, out kind,
                                                        out texname,
                                                        out framekind,
                                                        out skilllev,
                                                        out name);
        fragmentData.Name = name;
        fragmentData.Icon = texname;
        fragmentData.IconKind = kind;
        fragmentData.FrameCategory = skilllev;

        return fragmentData;
    }

    private RewardHintData GetEquipmentReward(ItemData itemData)
    {
        RewardHintData equipData = new RewardHintData();
        EquipmentData euipData = DataStore.GetEquipmentData(itemData.ID);
        // Without an equipment record the item falls back to the plain prop display with count 0,
        // which GetPropReward turns into an empty Num.
        if (euipData == null)
        {
            equipData = GetPropReward(itemData,0);
            return equipData;
        }
        equipData.FrameCategory = euipData.BaseRank;
        equipData.Name = CardDataController.GetNameColor(euipData.BaseRank, itemData.Name);
        equipData.Icon = itemData.Icon;
        equipData.IconKind = ResourceMgr.IconKind.IK_PROP;
        equipData.Num = String.Empty;
        return equipData;
    }

    private RewardHintData GetCardReward(int ID)
    {
        RewardHintData cardReward = new RewardHintData();
        CardData cardData = DataStore.GetCardData(ID);
        // An unknown card gives a record holding only default values, which is still added to the
        // list.
        if (cardData == CardData.Null)
        {
            return cardReward;
        }
        cardReward.FrameCategory = cardData.Rank;
        cardReward.Icon = cardData.RoleTextureName;
        cardReward.IconKind = ResourceMgr.IconKind.IK_CHARACTER;
        cardReward.Name = CardDataController.GetNameColor(cardData.Rank, cardData.Name);
		cardReward.Num = String.Empty;
        return cardReward;
    }

    private RewardHintData GetPropReward(ItemData itemData,int num)
    {
        ItemInfoTabData propData = DataStore.GetItemInfoTabData(itemData.ID);
        // Items whose info function is 13 are shown as the card whose ID is their first value, and
        // the group's count is not shown for them.
        if (propData != null && propData.Function == 13)
        {
            int ID = (int)propData.Values[0];
            return GetCardReward(ID);
        }
        else
        {
            RewardHintData propReward = new RewardHintData();
            propReward.FrameCategory = (byte)itemData.Rare;
            propReward.Icon = itemData.Icon;
            propReward.IconKind = ResourceMgr.IconKind.IK_PROP;
            propReward.Name = CardDataController.GetNameColor((byte)itemData.Rare, itemData.Name);
			// Example: num 3 gives "3", and 0 gives an empty string.
			propReward.Num = num>0?num.ToString():string.Empty;
            return propReward;
        }
    }
}
