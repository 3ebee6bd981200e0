/*
 * Holds a character's combat stats as 24 float fields and offers rounded int views of each for
 * display or integer logic. New instances start at zero through Reset. GetMultiple and
 * GetMultiplePR each clone the receiver and scale the copy, so the original is never changed. The
 * + operator sums two instances field by field into a new object and falls back to returning an
 * operand when one or both are null.
 */
using UnityEngine;
using System;

public class CharacterValues
{
    /// <summary>
    /// Stats are floats so that scaling and summing can keep fractional parts; the i-prefixed
    /// properties below give whole-number readings without losing the stored fraction.
    /// </summary>
    public float HP;            //生命
    public float MP;            //魔力
    public float Str;           //力量
    public float Int;           //智力
    public float Agi;           //体力
    public float PoisonResistance;  //毒性抗性
    public float ParalysisResistance;   //麻痹抗性
    public float SleepResistance;       //睡眠抗性
    public float ChaosResistance;       //混乱抗性
    public float SilenceResistance;     //沉默抗性
    public float SlowResistance;        //迟缓抗性
    public float WeakResistance;        //虚弱抗性
    public float Cri;           //暴击属性
    public float Dodge;         //闪避属性
    public float AC;            //护甲等级
    public float MR;            //魔法抗性
    public float SkillPenetrate;    //技能穿透
    public float ArmorBreak;    //护甲破坏
    public float CriResistance; //抗暴属性
    public float HitRate;       //命中率
    public float BaseDCri;      //基础暴击伤害
    public float BaseDHit;      //基础拦截伤害
    public float BaseBA;        //基础破甲值
    public float BaseAP;        //基础攻击强度

    public CharacterValues()
    {
        // Fields of a float type already default to zero, so calling Reset here only makes the
        // starting state explicit and matches what a later Reset call produces.
        Reset();
    }

    /// <summary>
    /// Math.Round has no float overload, so the value is widened to double, rounded with halves
    /// going away from zero, then cast; 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2.
    /// </summary>
    public int iHP { get { return (int)Math.Round(HP, MidpointRounding.AwayFromZero); } }
    public int iMP { get { return (int)Math.Round(MP, MidpointRounding.AwayFromZero); } }
    public int iStr { get { return (int)Math.Round(Str, MidpointRounding.AwayFromZero); } }
    public int iInt { get { return (int)Math.Round(Int, MidpointRounding.AwayFromZero); } }
    public int iAgi { get { return (int)Math.Round(Agi, MidpointRounding.AwayFromZero); } }
    public int iPoisonResistance { get { return (int)Math.Round(PoisonResistance, MidpointRounding.AwayFromZero); } }
    public int iParalysisResistance { get { return (int)Math.Round(ParalysisResistance, MidpointRounding.AwayFromZero); } }
    public int iSleepResistance { get { return (int)Math.Round(SleepResistance, MidpointRounding.AwayFromZero); } }
    public int iChaosResistance { get { return (int)Math.Round(ChaosResistance, MidpointRounding.AwayFromZero); } }
    public int iSilenceResistance { get { return (int)Math.Round(SilenceResistance, MidpointRounding.AwayFromZero); } }
    public int iSlowResistance { get { return (int)Math.Round(SlowResistance, MidpointRounding.AwayFromZero); } }
    public int iWeakResistance { get { return (int)Math.Round(WeakResistance, MidpointRounding.AwayFromZero); } }
    public int iCri { get { return (int)Math.Round(Cri, MidpointRounding.AwayFromZero); } }
    public int iDodge { get { return (int)Math.Round(Dodge, MidpointRounding.AwayFromZero); } }
    public int iAC { get { return (int)Math.Round(AC, MidpointRounding.AwayFromZero); } }
    public int iMR { get { return (int)Math.Round(MR, MidpointRounding.AwayFromZero); } }
    public int iSkillPenetrate { get { return (int)Math.Round(SkillPenetrate, MidpointRounding.AwayFromZero); } }
    public int iArmorBreak { get { return (int)Math.Round(ArmorBreak, MidpointRounding.AwayFromZero); } }
    public int iCirResistance { get { return (int)Math.Round(CriResistance, MidpointRounding.AwayFromZero); } }
    public int iHitRate { get { return (int)Math.Round(HitRate, MidpointRounding.AwayFromZero); } }
    public int iBaseDCri { get { return (int)Math.Round(BaseDCri, MidpointRounding.AwayFromZero); } }
    public int iBaseDHit { get { return (int)Math.Round(BaseDHit, MidpointRounding.AwayFromZero); } }
    public int iBaseBA { get { return (int)Math.Round(BaseBA, MidpointRounding.AwayFromZero); } }
    public int iBaseAP { get { return (int)Math.Round(BaseAP, MidpointRounding.AwayFromZero); } }

    public void Reset()
    {
        // Zeroes all 24 stats in place, so one instance can be reused instead of allocating a new
        // one.
        HP = 0;
        MP = 0;
        Str = 0;
        Int = 0;
        Agi = 0;
        PoisonResistance = 0;
        ParalysisResistance = 0;
        SleepResistance = 0;
        ChaosResistance = 0;
        SilenceResistance = 0;
        SlowResistance = 0;
        WeakResistance = 0;
        Cri = 0;
        Dodge = 0;
        AC = 0;
        MR = 0;
        SkillPenetrate = 0;
        ArmorBreak = 0;
        CriResistance = 0;
        HitRate = 0;
        BaseDCri = 0;
        BaseDHit = 0;
        BaseBA = 0;
        BaseAP = 0;
    }

    /// <summary>
    /// 获取乘一个数的属性
    /// </summary>
    /// <param name="multiple"></param>
    /// <returns></returns>
    public CharacterValues GetMultiple(float multiple)
    {
        // Works on a clone so the receiver keeps its values; a multiple of 2 turns HP 50 and AC 10
        // into 100 and 20 on the returned copy only.
        CharacterValues aCV = Clone();
        aCV.HP *= multiple;
        aCV.MP *= multiple;
        aCV.Str *= multiple;
        aCV.Int *= multiple;
        aCV.Agi *= multiple;
        aCV.PoisonResistance *= multiple;
        aCV.ParalysisResistance *= multiple;
        aCV.SleepResistance *= multiple;
        aCV.ChaosResistance *= multiple;
        aCV.SilenceResistance *= multiple;
        aCV.SlowResistance *= multiple;
        aCV.WeakResistance *= multiple;
        aCV.Cri *= multiple;
        aCV.Dodge *= multiple;
        aCV.AC *= multiple;
        aCV.MR *= multiple;
        aCV.SkillPenetrate *= multiple;
        aCV.ArmorBreak *= multiple;
        aCV.CriResistance *= multiple;
        aCV.HitRate *= multiple;
        aCV.BaseDCri *= multiple;
        aCV.BaseDHit *= multiple;
        aCV.BaseBA *= multiple;
        aCV.BaseAP *= multiple;

        return aCV;
    }

    public CharacterValues Clone()
    {
        // MemberwiseClone is a shallow copy, but every field here is a float value, so the copy
        // shares nothing with the source and can be changed freely.
        CharacterValues aCV = MemberwiseClone() as CharacterValues;
        return aCV;
    }

    /// <summary>
    /// 获取乘以PR的属性
    /// </summary>
    /// <param name="PR"></param>
    /// <returns></returns>
    public CharacterValues GetMultiplePR(float PR)
    {
        // Unlike GetMultiple, only the five primary stats are scaled; every other stat is copied
        // unchanged by Clone.
        CharacterValues aUnitData = Clone();
        // Reads from the receiver rather than the clone, which gives the same result since the
        // clone starts equal; with HP 100 and PR 1.5 the copy gets HP 150 while AC stays as it
        // was.
        aUnitData.HP = HP * PR;
        aUnitData.MP = MP * PR;
        aUnitData.Str = Str * PR;
        aUnitData.Int = Int * PR;
        aUnitData.Agi = Agi * PR;
        return aUnitData;
    }

    /// <summary>
    /// 2个对象的所有属性相加
    /// </summary>
    /// <param name="objA"></param>
    /// <param name="objB"></param>
    /// <returns></returns>
    public static CharacterValues operator +(CharacterValues objA, CharacterValues objB)
    {
        // Created before the null checks so it can serve as the all-zero result when both operands
        // are null.
        CharacterValues objC = new CharacterValues();

        // When exactly one operand is null the other is returned as the same reference, not a
        // copy, so a caller that changes the result also changes that operand.
        if (ReferenceEquals(objA, null) && !ReferenceEquals(objB, null)) {
            Util.Log("CharacterValues+ objA=null");
            return objB;
        }
        else if (!ReferenceEquals(objA, null) && ReferenceEquals(objB, null)) {
            Util.Log("CharacterValues+ objB=null");
            return objA;
        }
        else if (ReferenceEquals(objA, null) && ReferenceEquals(objB, null)) {
            Util.Log("CharacterValues+ objA and ojbB are both null");
            return objC;
        }

        // Each stat of the result is the plain sum of the two operands, with no clamping; HP 120
        // plus HP 30 gives 150 in a new object, leaving both inputs untouched.
        objC.HP = objA.HP + objB.HP;
        objC.MP = objA.MP + objB.MP;
        objC.Str = objA.Str + objB.Str;
        objC.Int = objA.Int + objB.Int;
        objC.Agi = objA.Agi + objB.Agi;
        objC.PoisonResistance = objA.PoisonResistance + objB.PoisonResistance;
        objC.ParalysisResistance = objA.ParalysisResistance + objB.ParalysisResistance;
        objC.SleepResistance = objA.SleepResistance + objB.SleepResistance;
        objC.ChaosResistance = objA.ChaosResistance + objB.ChaosResistance;
        objC.SilenceResistance = objA.SilenceResistance + objB.SilenceResistance;
        objC.SlowResistance = objA.SlowResistance + objB.SlowResistance;
        objC.WeakResistance = objA.WeakResistance + objB.WeakResistance;
        objC.Cri = objA.Cri + objB.Cri;
        objC.Dodge = objA.Dodge + objB.Dodge;
        objC.AC = objA.AC + objB.AC;
        objC.MR = objA.MR + objB.MR;
        objC.SkillPenetrate = objA.SkillPenetrate + objB.SkillPenetrate;
        objC.ArmorBreak = objA.ArmorBreak + objB.ArmorBreak;
        objC.CriResistance = objA.CriResistance + objB.CriResistance;
        objC.HitRate = objA.HitRate + objB.HitRate;

        // The four base damage and strength values are summed the same way, so the result carries
        // all 24 stats.
        objC.BaseDCri = objA.BaseDCri + objB.BaseDCri;
        objC.BaseDHit = objA.BaseDHit + objB.BaseDHit;
        objC.BaseBA = objA.BaseBA + objB.BaseBA;
        objC.BaseAP = objA.BaseAP + objB.BaseAP;

        return objC;
    }
}
