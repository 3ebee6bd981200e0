using UnityEngine;

/// <summary>Client側だけで記録しているもの</summary>
public class CardSharedData
{
    /// <summary>カード系統ID</summary>
    public int CardSeriesID;
    /// <summary>カードの得た交友ポイント合計</summary>
    public int FriendshipPoint;
    /// <summary>キーギフトを入手しているか</summary>
    public bool HasKeyGift;
    /// <summary>F-スキルをGETしているか</summary>
    public bool HasFSkill;
    /// <summary>スキル</summary>
    public int[] SkillLevels;
}
