/*
 * Defines the level-up parameter struct, the equipment type enum and the view contract for an
 * equipment level-up screen. One struct type is passed to StartEquipmentLvUpEffect,
 * SetEffectDetailData and the OnEffectPerLvUpAct event. GetIsPlayingEffect and SetIsPlayingEffect
 * expose a playing flag that the effect calls share.
 */
using UnityEngine;
using System;

public struct EffectLvUpParam
{
    /// <summary>
    /// ushort fields hold values from 0 to 65535, so none of these levels can be negative.
    /// </summary>
    public ushort BefLv;
    public ushort AddLv;
    public ushort AfLv;
}

public enum EquipmentType
{
    Weapon = 0,
    Armor = 1,
    Ring = 2,
    Treasure = 3,
    Material = 4,
}

public interface IEquipLvUp 
{
    event Action OnShow;
    event Action OnHint;
    event Action OnAutoLvUp;
    event Action OnLvUp;
    event Action<EffectLvUpParam> OnEffectPerLvUpAct;
    event Action OnEffectEndAct;
    event Action OnBattlePowerAct;

    void ChangeBackground(string filename);

    void SetTitle(string title);

    void SetNewbie();

    void SetNewbieLockBtn();

    void SetData(ItemInfo info);

    void SetEffectDetailData(ItemInfo info, EffectLvUpParam paraData);

    void SetNormalDetailData(ItemInfo info);

    void StartEquipmentLvUpEffect(EffectLvUpParam list);

    void StopEquipmentLvUpEffect();

    void SetEffectInvisible();

    bool GetIsPlayingEffect();

    void SetIsPlayingEffect(bool isPlaying);
}
