/*
 * Classifies battle effect types and turns effect data into numbers: which effects count as
 * harmful, which show a value message, and which change a character stat. It also decides whether
 * a unit can be a skill's target, rolls whether a target resists a bad status, builds the stat
 * change an effect applies, and computes the physical and magic damage base. The class keeps no
 * state apart from the lazily created instance, so every method depends only on its arguments,
 * except ResistBadStatus, which draws a random roll. IsBadStatusEffect relies on
 * IsChgCharacterBaseValueEffect, ChangeCharacterValueEffect passes ET_PROFICIENCY to
 * ProficiencyEffect, and both damage-base methods multiply by the three intensity methods. The
 * stat-change type list, the matching case group in ResistBadStatus and the cases in
 * ChangeCharacterValueEffect and ProficiencyEffect cover the same types, so a new stat type must
 * be added to all four.
 */
using System;
using UnityEngine;

public class RoleSkillEffectMgr
{
	/// <summary>
	/// Created on the first read of Instance and kept from then on; the class has no other fields,
	/// so any instance behaves the same.
	/// </summary>
	private static RoleSkillEffectMgr _instance;

	/// <summary>
	/// Creates the shared instance on first access, so callers need no setup call first.
	/// </summary>
	public static RoleSkillEffectMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RoleSkillEffectMgr();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The seven ailment types always count as harmful, while a stat-change type counts only when
	/// its slot-0 value is negative. That value is read at skill level 1, not at the level being
	/// cast. For example, ET_CHG_STR with -10 at level 1 returns true and with +10 returns false.
	/// Types outside both groups, ET_HURT among them, return false.
	/// </summary>
	public bool IsBadStatusEffect(EffectData effect)
	{
		if ((effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_POISON || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PALSY || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLEEP || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHAOS || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SILENCE || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_WEAK) || (this.IsChgCharacterBaseValueEffect(effect) && effect.getEffectValue(0, 1) < 0f))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts the raw EffectID to the enum and defers to the type check, so both overloads share one
	/// list.
	/// </summary>
	public bool IsShowAffectValueMsgEffect(EffectData effect)
	{
		return this.IsShowAffectValueMsgEffectType((BattlePlayCommonDefine.eEffectType)effect.EffectID);
	}

	/// <summary>
	/// True only for ET_HURT, ET_RECOVER and ET_RECOVER_RATE; any other type, including stat
	/// changes and ailments, returns false.
	/// </summary>
	public bool IsShowAffectValueMsgEffectType(BattlePlayCommonDefine.eEffectType type)
	{
		if (type == BattlePlayCommonDefine.eEffectType.ET_HURT || type == BattlePlayCommonDefine.eEffectType.ET_RECOVER || type == BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts EffectID to the enum, so an ID with no named member simply matches no case and returns
	/// false.
	/// </summary>
	public bool IsChgCharacterBaseValueEffect(EffectData effect)
	{
		return this.IsChgCharacterBaseValueEffectType((BattlePlayCommonDefine.eEffectType)effect.EffectID);
	}

	/// <summary>
	/// Matches both the percentage (_RATE) and flat variant of each stat, including AC, MR and MP.
	/// IsBadStatusEffect and ResistBadStatus use this grouping to treat a negative value of any of
	/// these types as a debuff.
	/// </summary>
	public bool IsChgCharacterBaseValueEffectType(BattlePlayCommonDefine.eEffectType type)
	{
		if (type == BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_HP || type == BattlePlayCommonDefine.eEffectType.ET_CHG_STR || type == BattlePlayCommonDefine.eEffectType.ET_CHG_INT || type == BattlePlayCommonDefine.eEffectType.ET_CHG_AGI || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI || type == BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_HIT || type == BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST || type == BattlePlayCommonDefine.eEffectType.ET_CHG_AC || type == BattlePlayCommonDefine.eEffectType.ET_CHG_MR || type == BattlePlayCommonDefine.eEffectType.ET_CHG_MP)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks the skill's effects in order and returns true at the first effect for which the unit
	/// qualifies; later effects are not checked. A null unit, an empty effect array or a unit that
	/// no effect accepts returns false. For example, a skill of [ET_RECOVER, ET_HURT] accepts a
	/// living full-HP unit through ET_HURT even though ET_RECOVER rejects it, and rejects a dead
	/// unit because both branches need HP above zero.
	/// </summary>
	public bool RoleCanBeSkillTarget(RoleData data, SkillTableData currentSkillData)
	{
		if (data == null)
		{
			return false;
		}
		// Stays false unless some branch sets it and leaves the loop.
		bool result = false;
		int i = 0;
		int effectCount = currentSkillData.effectDatas.Length;
		while (i < effectCount)
		{
			EffectData effectData = currentSkillData.effectDatas[i];
			// Slots whose EffectID is zero or negative are skipped, so they never make a unit a
			// target.
			if (effectData.EffectID > 0)
			{
				// ET_REBORN is the only one that accepts a unit with HP at or below zero; every
				// other branch requires the unit to be alive.
				if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REBORN)
				{
					// A living unit does not qualify through ET_REBORN, but the loop goes on to
					// the skill's other effects.
					if (data.HP <= 0)
					{
						result = true;
						break;
					}
				}
				else if (data.HP > 0)
				{
					// ET_PALSY and ET_SLEEP skip a unit that already has chaos.
					if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PALSY || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLEEP)
					{
						// A unit with chaos is not rejected outright: a later effect of the same
						// skill can still accept it.
						if (!data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
					{
						// ET_RECOVER and ET_RECOVER_RATE need missing HP, so a unit at full health is not a
						// target for them.
						if (data.HP < data.MaxHP)
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_POISON)
					{
						// ET_REMOVE_POISON to ET_REMOVE_WEAK each need the matching ailment to be present on the
						// unit already.
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_PALSY)
					{
						// Same pattern as ET_REMOVE_POISON: the matching ailment must already be
						// present.
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLEEP)
					{
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_CHAOS)
					{
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_SILENCE)
					{
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLOW_DOWN)
					{
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_WEAK)
					{
						if (data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_WEAK))
						{
							result = true;
							break;
						}
					}
					else if (effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS)
					{
						// ET_REMOVE_ALL_NEGATIVE_STATUS accepts a unit carrying any bad status at all.
						if (data.HasBadStatus())
						{
							result = true;
							break;
						}
					}
					else
					{
						// Any other effect type, harmful ones and stat changes included, accepts
						// every living unit with no further test.
						result = true;
						break;
					}
				}
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Linear scan that stops at the first effect whose ID equals the requested type; a skill with
	/// no effects returns false.
	/// </summary>
	public bool SkillHasSomeEffect(SkillTableData skillData, BattlePlayCommonDefine.eEffectType type)
	{
		EffectData[] effectDatas = skillData.effectDatas;
		for (int i = 0; i < effectDatas.Length; i++)
		{
			EffectData effectData = effectDatas[i];
			if (effectData.EffectID == (int)type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the index of the first matching effect, so a repeated type reports only its first
	/// slot. For example, effects [ET_HURT, ET_POISON] give 1 for ET_POISON and -1 for ET_RECOVER.
	/// </summary>
	public int EffectPosInSkill(SkillTableData skillData, BattlePlayCommonDefine.eEffectType type)
	{
		for (int i = 0; i < skillData.effectDatas.Length; i++)
		{
			if (skillData.effectDatas[i].EffectID == (int)type)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// ET_HURT makes a skill harmful even though IsBadStatusEffect does not count it.
	/// </summary>
	public bool SkillIsBadToTarget(SkillTableData skilldata)
	{
		EffectData[] effectDatas = skilldata.effectDatas;
		for (int i = 0; i < effectDatas.Length; i++)
		{
			EffectData effectData = effectDatas[i];
			// The first harmful effect ends the scan. A negative stat change counts here through
			// IsBadStatusEffect, and a positive one does not.
			if (this.IsBadStatusEffect(effectData) || effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HURT)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when the target resists. The hit chance is the effect's rate minus the target's
	/// matching resistance, clamped to 0..100, and the status is resisted when the roll exceeds
	/// that chance. For example, rate 60 and poison resistance 25 give a chance of 35, so a roll of
	/// 36 or more resists. Types outside the switch leave both values at zero, so their chance is
	/// 0.
	/// </summary>
	public bool ResistBadStatus(CardInfo targetInfo, EffectData effect, int skillLv)
	{
		// getEffectValue is a float; the casts below truncate toward zero, so 37.9 becomes a rate
		// of 37.
		int rate = 0;
		int resistance = 0;
		switch ((BattlePlayCommonDefine.eEffectType)effect.EffectID)
		{
		case BattlePlayCommonDefine.eEffectType.ET_POISON:
			// For the seven ailments the success rate is slot 0 at the cast's skill level.
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iPoisonResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_PALSY:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iParalysisResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_SLEEP:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iSleepResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHAOS:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iChaosResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_SILENCE:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iSilenceResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iSlowResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_WEAK:
			rate = (int)effect.getEffectValue(0, skillLv);
			resistance = targetInfo.TotalValues.iWeakResistance;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE:
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP:
			// Only a negative stat change is treated as a debuff. Its rate comes from slot 2, and
			// resistance is forced to zero, so the target's resist stats never reduce these
			// debuffs.
			if (effect.getEffectValue(0, skillLv) < 0f)
			{
				rate = (int)effect.getEffectValue(2, skillLv);
				resistance = 0;
			}
			else
			{
				// A non-negative stat change logs a warning and reports not resisted, without
				// rolling.
				Debug.LogWarning("This is not a bad status skill!");
				return false;
			}
			break;
		}
		// Clamping keeps the chance inside the roll's range: a rate of 150 against 20 resistance
		// becomes 100, and 10 against 40 becomes 0.
		int chance = rate - resistance;
		if (chance < 0)
		{
			chance = 0;
		}
		else if (chance > 100)
		{
			chance = 100;
		}
		int nextRand = Util.GetNextRand(1, 101);
		// Strictly greater: a roll equal to the chance is not a resist, so a chance of 100 is
		// resisted only by a roll above 100.
		return nextRand > chance;
	}

	/// <summary>
	/// Builds a new CharacterValues that holds only the change made by one effect, with just the
	/// affected stat assigned; the caller adds it to other values. Different effect types read
	/// different slots: SLOW_DOWN and WEAK use slot 2, SPEED_UP and POWER_UP use slot 1, and the
	/// stat-change types use slot 0. A type with no case returns the new object with nothing
	/// assigned.
	/// </summary>
	public CharacterValues ChangeCharacterValueEffect(EffectData effect, CharacterValues baseValues, CharacterValues equipmentValues, CharacterValues totalValues, int skillLv = 1)
	{
		CharacterValues characterValues = new CharacterValues();
		switch ((BattlePlayCommonDefine.eEffectType)effect.EffectID)
		{
		case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
			// A percentage of the current total, negated, so it reduces the stat. Total Agi 80
			// with slot 2 at 25 gives -20.
			characterValues.Agi = -totalValues.Agi * effect.getEffectValue(2, skillLv) / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_SPEED_UP:
			// Same percentage-of-total form as ET_SLOW_DOWN but positive and from slot 1: total
			// Agi 80 with 25 gives +20.
			characterValues.Agi = totalValues.Agi * effect.getEffectValue(1, skillLv) / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_WEAK:
			characterValues.Str = -totalValues.Str * effect.getEffectValue(2, skillLv) / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_POWER_UP:
			characterValues.Str = totalValues.Str * effect.getEffectValue(1, skillLv) / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE:
			// _RATE types scale a base stat by slot 0 as a percent, and the sign follows the
			// value. Base HP 1000 with -15 gives -150.
			characterValues.HP = baseValues.HP * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE:
			characterValues.Str = baseValues.Str * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE:
			characterValues.Int = baseValues.Int * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE:
			characterValues.Agi = baseValues.Agi * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE:
			// Penetrate, armor break, crit resistance and hit rate scale equipment values rather
			// than base values.
			characterValues.SkillPenetrate = equipmentValues.SkillPenetrate * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE:
			characterValues.ArmorBreak = equipmentValues.ArmorBreak * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE:
			characterValues.Cri = baseValues.Cri * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE:
			characterValues.Dodge = baseValues.Dodge * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE:
			characterValues.CriResistance = equipmentValues.CriResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE:
			characterValues.HitRate = equipmentValues.HitRate * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE:
			characterValues.PoisonResistance = baseValues.PoisonResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE:
			characterValues.ParalysisResistance = baseValues.ParalysisResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE:
			characterValues.SleepResistance = baseValues.SleepResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE:
			characterValues.ChaosResistance = baseValues.ChaosResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE:
			characterValues.SilenceResistance = baseValues.SilenceResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE:
			characterValues.SlowResistance = baseValues.SlowResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE:
			characterValues.WeakResistance = baseValues.WeakResistance * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP:
			// Flat types use the slot value unchanged as the delta, independent of any current
			// stat.
			characterValues.HP = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR:
			characterValues.Str = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT:
			characterValues.Int = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI:
			characterValues.Agi = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE:
			characterValues.SkillPenetrate = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK:
			characterValues.ArmorBreak = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI:
			characterValues.Cri = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE:
			characterValues.Dodge = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST:
			characterValues.CriResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT:
			characterValues.HitRate = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST:
			characterValues.PoisonResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST:
			characterValues.ParalysisResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST:
			characterValues.SleepResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST:
			characterValues.ChaosResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST:
			characterValues.SilenceResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST:
			characterValues.SlowResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST:
			characterValues.WeakResistance = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE:
			characterValues.AC = baseValues.AC * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE:
			characterValues.MR = baseValues.MR * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC:
			characterValues.AC = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR:
			characterValues.MR = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE:
			characterValues.MP = baseValues.MP * effect.getEffectValue(0, skillLv) * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP:
			characterValues.MP = effect.getEffectValue(0, skillLv);
			break;
		case BattlePlayCommonDefine.eEffectType.ET_PROFICIENCY:
			// Replaces the empty result with the object ProficiencyEffect builds.
			characterValues = this.ProficiencyEffect(effect, baseValues, equipmentValues, totalValues, skillLv);
			break;
		}
		return characterValues;
	}

	/// <summary>
	/// Reads a nested effect type from slot 1 at level 0, which makes the type independent of skill
	/// level. It then applies that type's formula with slot 3 at skillLv as the amount. Every case
	/// uses this one amount, including the four speed and strength cases that read slot 1 or 2 in
	/// ChangeCharacterValueEffect. For example, slot 1 holding ET_CHG_HP_RATE's ID and slot 3 = 10
	/// with base HP 1000 gives HP +100. There is no ET_PROFICIENCY case, so it never recurses.
	/// </summary>
	private CharacterValues ProficiencyEffect(EffectData effect, CharacterValues baseValues, CharacterValues equipmentValues, CharacterValues totalValues, int skillLv)
	{
		CharacterValues result = new CharacterValues();
		// The float slot is truncated to an int before the enum cast.
		int innerEffectType = (int)effect.getEffectValue(1, 0);
		float amount = effect.getEffectValue(3, skillLv);
		switch ((BattlePlayCommonDefine.eEffectType)innerEffectType)
		{
		case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
			// As in ChangeCharacterValueEffect, slow and weak negate a percentage of the total;
			// here the percentage comes from slot 3.
			result.Agi = -totalValues.Agi * amount / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_SPEED_UP:
			result.Agi = totalValues.Agi * amount / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_WEAK:
			result.Str = -totalValues.Str * amount / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_POWER_UP:
			result.Str = totalValues.Str * amount / 100f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE:
			result.HP = baseValues.HP * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE:
			result.Str = baseValues.Str * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE:
			result.Int = baseValues.Int * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE:
			result.Agi = baseValues.Agi * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE:
			// The same four stats as in ChangeCharacterValueEffect scale equipment values instead
			// of base values.
			result.SkillPenetrate = equipmentValues.SkillPenetrate * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE:
			result.ArmorBreak = equipmentValues.ArmorBreak * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE:
			result.Cri = baseValues.Cri * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE:
			result.Dodge = baseValues.Dodge * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE:
			result.CriResistance = equipmentValues.CriResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE:
			result.HitRate = equipmentValues.HitRate * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE:
			result.PoisonResistance = baseValues.PoisonResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE:
			result.ParalysisResistance = baseValues.ParalysisResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE:
			result.SleepResistance = baseValues.SleepResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE:
			result.ChaosResistance = baseValues.ChaosResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE:
			result.SilenceResistance = baseValues.SilenceResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE:
			result.SlowResistance = baseValues.SlowResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE:
			result.WeakResistance = baseValues.WeakResistance * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HP:
			// Flat inner types add the amount unchanged.
			result.HP = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_STR:
			result.Str = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_INT:
			result.Int = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI:
			result.Agi = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE:
			result.SkillPenetrate = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK:
			result.ArmorBreak = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI:
			result.Cri = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE:
			result.Dodge = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST:
			result.CriResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT:
			result.HitRate = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST:
			result.PoisonResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST:
			result.ParalysisResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST:
			result.SleepResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST:
			result.ChaosResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST:
			result.SilenceResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST:
			result.SlowResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST:
			result.WeakResistance = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE:
			result.AC = baseValues.AC * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE:
			result.MR = baseValues.MR * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_AC:
			result.AC = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MR:
			result.MR = amount;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE:
			result.MP = baseValues.MP * amount * 0.01f;
			break;
		case BattlePlayCommonDefine.eEffectType.ET_CHG_MP:
			result.MP = amount;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 + RestraintIntensity / 100 when the attacker's Restraint equals the target's
	/// RankDownIdx, otherwise 1. A null attacker gives 1. For example, RestraintIntensity 30 gives
	/// 1.3. The float cast keeps 30/100 from becoming 0 through integer division.
	/// </summary>
	public float GetRestraintIntensity(RoleData attackerData, RoleData beAttackedRoleData)
	{
		if (attackerData != null && attackerData.m_CardInfo.data.Restraint == beAttackedRoleData.m_CardInfo.data.RankDownIdx)
		{
			return 1f + (float)attackerData.m_CardInfo.data.RestraintIntensity / 100f;
		}
		return 1f;
	}

	/// <summary>
	/// Applies only when the target's Job equals the skill's AgainstType. Levels 1 to 4 map to
	/// 1.25, 1.5, 1.75 and 2, so level 3 gives 1.75. Any other level, or a job mismatch, leaves 1.
	/// </summary>
	public float GetJobAgainstIntensity(SkillTableData currentSkillData, RoleData beAttackedRoleData)
	{
		float result = 1f;
		if (beAttackedRoleData.m_CardInfo.data.Job == currentSkillData.AgainstType)
		{
			switch (currentSkillData.AgainstTypeIntensity)
			{
			case 1:
				result = 1.25f;
				break;
			case 2:
				result = 1.5f;
				break;
			case 3:
				result = 1.75f;
				break;
			case 4:
				result = 2f;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Each Property value 1 to 4 pairs with one ailment: poison, weak, slow-down, palsy. The
	/// multiplier is 1.5 when the target already has that ailment, otherwise 1. Other Property
	/// values always give 1.
	/// </summary>
	public float GetSkillPropertyAgainstIntensity(RoleData targetData, SkillTableData currentSkillData)
	{
		float result = 1f;
		switch (currentSkillData.Property)
		{
		case 1:
			if (targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON))
			{
				result = 1.5f;
			}
			break;
		case 2:
			if (targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_WEAK))
			{
				result = 1.5f;
			}
			break;
		case 3:
			if (targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN))
			{
				result = 1.5f;
			}
			break;
		case 4:
			if (targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY))
			{
				result = 1.5f;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// The strength source is the attacker's card total plus its effect total; inputStr is used
	/// only when the attacker is null. With notRecover false, raw strength is returned with no
	/// defense or multipliers. Otherwise the result is str * (1 + (armorBreak - AC) / 100) * job *
	/// property * restraint. For example, str 500, armor break 40 and AC 20 give a factor of 1.2;
	/// with job 1.5, property 1 and restraint 1.3 the result is 1170.
	/// </summary>
	public float GetBodySkillBaseCK(RoleData attackerData, SkillTableData attackerSkillData, RoleData beAttackedRoleData, float inputStr = 0f, bool notRecover = true)
	{
		float str = inputStr;
		if (attackerData != null)
		{
			str = attackerData.m_CardInfo.TotalValues.Str + attackerData.TotalEffectValues.Str;
		}
		float result = str;
		if (notRecover)
		{
			// GetRestraintIntensity handles a null attacker; the other two read only the skill and
			// the target, so a null attacker is fine here.
			float restraintIntensity = this.GetRestraintIntensity(attackerData, beAttackedRoleData);
			float jobAgainstIntensity = this.GetJobAgainstIntensity(attackerSkillData, beAttackedRoleData);
			float skillPropertyAgainstIntensity = this.GetSkillPropertyAgainstIntensity(beAttackedRoleData, attackerSkillData);
			float armorBreak = 0f;
			if (attackerData != null)
			{
				armorBreak = attackerData.m_CardInfo.TotalValues.ArmorBreak + attackerData.TotalEffectValues.ArmorBreak;
			}
			// Only the attacker's armor break is floored at zero. Target AC is not clamped, so a
			// negative AC raises the result, and AC exceeding armor break by 100 or more makes the
			// factor zero or negative.
			armorBreak = Math.Max(armorBreak, 0f);
			// Target defense combines the card's totals and the values of its active effects, the
			// same pairing used for the attacker.
			float targetAC = beAttackedRoleData.m_CardInfo.TotalValues.AC + beAttackedRoleData.TotalEffectValues.AC;
			float armorBreakOverAC = armorBreak - targetAC;
			result = str * (1f + armorBreakOverAC / 100f) * jobAgainstIntensity * skillPropertyAgainstIntensity * restraintIntensity;
		}
		return result;
	}

	/// <summary>
	/// Magic counterpart of GetBodySkillBaseCK: it uses Int, SkillPenetrate and MR in place of Str,
	/// ArmorBreak and AC. With notRecover false it returns raw Int. For example, Int 300, penetrate
	/// -10 floored to 0 and MR 50 give a factor of 0.5, so 150 before the three multipliers.
	/// </summary>
	public float GetMagicSkillBaseMK(RoleData attackerData, SkillTableData attackerSkillData, RoleData beAttackedRoleData, float inputInt = 0f, bool notRecover = true)
	{
		float intValue = inputInt;
		if (attackerData != null)
		{
			intValue = attackerData.m_CardInfo.TotalValues.Int + attackerData.TotalEffectValues.Int;
		}
		float result = intValue;
		if (notRecover)
		{
			float restraintIntensity = this.GetRestraintIntensity(attackerData, beAttackedRoleData);
			float jobAgainstIntensity = this.GetJobAgainstIntensity(attackerSkillData, beAttackedRoleData);
			float skillPropertyAgainstIntensity = this.GetSkillPropertyAgainstIntensity(beAttackedRoleData, attackerSkillData);
			float skillPenetrate = 0f;
			if (attackerData != null)
			{
				skillPenetrate = attackerData.m_CardInfo.TotalValues.SkillPenetrate + attackerData.TotalEffectValues.SkillPenetrate;
			}
			// Floors only the attacker's penetration; the target's MR may be any value and is
			// subtracted unclamped.
			skillPenetrate = Math.Max(skillPenetrate, 0f);
			float targetMR = beAttackedRoleData.m_CardInfo.TotalValues.MR + beAttackedRoleData.TotalEffectValues.MR;
			float penetrateOverMR = skillPenetrate - targetMR;
			result = intValue * (1f + penetrateOverMR / 100f) * jobAgainstIntensity * skillPropertyAgainstIntensity * restraintIntensity;
		}
		return result;
	}
}
