/*
 * Item effect kinds numbered 0 to 16, with the same names and values as
 * BattlePlayCommonDefine.eItemEffectType, so a cast between them maps each name to the same name.
 */
using UnityEngine;

public enum ItemEffectType
{
	IET_NONE,
	IET_RECOVER_HP_RATE,
	IET_RECOVER_MP_RATE,
	IET_REBORN,
	IET_REMOVE_POISON,
	IET_REMOVE_PALSY,
	IET_REMOVE_SLEEP,
	IET_REMOVE_CHAOS,
	IET_REMOVE_SILENCE,
	IET_REMOVE_SLOW_DOWN,
	IET_REMOVE_WEAK,
	IET_GET_MONEY,
	IET_ADD_SP,
	IET_ADD_ROLE,
	IET_REMOVE_ALL_NEGATIVE_STATUS,
	IET_ADD_CONTEST_PT,
	IET_ADD_EXPLORE_PT
}
