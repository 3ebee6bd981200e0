/*
 * Static per-card master data, with a shared null-object instance for missing cards so that
 * callers can test IsNull instead of comparing with null.
 */
using UnityEngine;
using System;
using BattlePlayCommonDefine;


/**
 * カードの静的データ
 */
public class CardData
{
    /// <summary>
    /// A single NullCardData instance shared by every caller of Null, with all fields left at their
    /// defaults.
    /// </summary>
    static readonly CardData nullCardData = new NullCardData();
    public static CardData Null { get{ return nullCardData; }}

    public int ID;
    public string Name;
    public byte Job;
    // 花
    public byte Rank;
    // 花の段階上限
    public byte RankLimit;
    public UInt16 LevelLimit;
    public int RankUpIdx;
    public int AIPattern;
    public int AIPattern_PVP;
    public int BaseValue;
    public int ValueGrowIdx;
    public int BaseMoney;
    public int BaseExp;
    public byte ExpModel;
    public int CompoundExp;
    public int SkillGroupIdx;
    // 交友段階
    public int FriendStage;
    public int Condition1Value;
    public int FriendshipIdx;
    // 好きなもの
    public byte LoveGiftKind;
    // 嫌いなもの
    public byte HateGiftKind;
    public int ChatIdx;
    public int LeaderSkill;
    public int Talent;
    public String Story;
    public int RankUpItem;
    public int RankDownIdx;
    public byte GachaSetID;
    public UInt32 DictionaryPoint;
    public String FriendshipName;
    public String RoleInstanceName;
    public String RoleTextureName;
    public int Restraint = 0;
    public int RestraintIntensity = 0;
    public int SellIdx;
    public int RankUpStoryIdx;
    public UInt16 InfinityEnemyGroup;
    public int HomeNPCTalkIdx;
    public float EmotionX;
    public float EmotionY;
    public int GetTalk;
    public int DictionaryIdx;
    public int Resource;
    /// <summary>
    /// Only NullCardData overrides this to return true, so real card records report false.
    /// </summary>
    public virtual bool IsNull { get { return false; } }
    /// <summary>
    /// This starts empty so reads never meet null, unlike Story and the other string fields.
    /// </summary>
    public string ResourceText = string.Empty;
	public int[] FragmentStageNo;
}

/// <summary>
/// A null-object subclass; because it is internal, code outside this assembly reaches it only
/// through CardData.Null.
/// </summary>
internal class NullCardData: CardData
{
    public override bool IsNull { get { return true; } }
}
