using UnityEngine;
using System;


/// <summary>
/// Item id and count pair; defaults to 0 and 0.
/// </summary>
[Serializable]
public class ItemGroup
{
	public int ID;
	public int Num;

    public ItemGroup()
    {
        ID = 0;
        Num = 0;
    }
}

/// <summary>
/// Serialized equipment table row; RankUpNextID and RankUpBaseID link the evolution chain both
/// ways.
/// </summary>
[Serializable]
public class EquipmentData
{
	public int ID; //編號											ID
	public byte Kind; //種類											EquipmentKind
    public byte BaseRank; //素體稀有度								StarMin
    public byte LimitRank; //特化								    StarMax
    public ushort LimitLv; //等級上限								ExpMax
    public float AddGrow; //每個強化等級的成長率，相乘			GrowthRate
    public byte EffectKind;  //效果種類					    EquipmentType
    public int EffectValue; //效果值						EquipmentValue
    public ItemGroup[] RankUpProp;//進化所需之道具	RankUp -> ItemNeed
    public int RankUpNextID;//進化後的編號							RankUp-> EquipmentIDAfter
    public string FriendText;//裝備好友度的說明		  FriendshipText
    public int RankUpBaseID;//裝備進化時的編號上一層 EquipmentIDBefore
    public string FriendshipName;//裝備好友度的說明		  FriendshipName
    public int SellIdx;//出售價
    public int FriendGroupId;//裝備好友度組別
}

/// <summary>
/// Level-up cost for one level, one value per cost column.
/// </summary>
[Serializable]
public class EquipmentLvUpCost
{
    public ushort Level;
    public int[] LvUpCost;//tw,hk_item

    public EquipmentLvUpCost()
    {
        Level = 0;
    }
}

/// <summary>
/// Refine cost for one rank, one value per cost column.
/// </summary>
[Serializable]
public class RefineCost
{
    public byte Rank;
    public int[] Cost;//tw,hk_item

    public RefineCost()
    {
        Rank = 0;
    }
}
