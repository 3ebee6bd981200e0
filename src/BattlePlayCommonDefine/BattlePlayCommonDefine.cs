/*
 * Battle enumerations: action target sides, battle phases, effect kinds, item effect kinds, jump
 * reward kinds and role action commands. Three of them end in a _MAX member whose value equals the
 * number of members before it, so it can serve as an array size or loop bound.
 */
namespace BattlePlayCommonDefine
{
	public enum eActionTargetType
	{
		AT_PARTNER,
		AT_ENEMY,
		/// <summary>
		/// AT_MAX is 2, the number of target sides.
		/// </summary>
		AT_MAX
	}

	public enum eBattleState
	{
		BS_INIT,
		BS_CHOOSE_ACTIVE_ROLE,
		BS_PLAYER_CHOOSE_ACTION,
		BS_ROLE_ACTION,
		BS_BATTLE_END,
		/// <summary>
		/// BS_MAX is 5, the count of phases declared above it.
		/// </summary>
		BS_MAX
	}

	public enum eEffectType
	{
		ET_NONE,
		ET_POISON,
		ET_PALSY,
		ET_SLEEP,
		ET_CHAOS,
		ET_SILENCE,
		ET_SLOW_DOWN,
		ET_SPEED_UP,
		ET_WEAK,
		ET_RECOVER,
		ET_POWER_UP,
		ET_HURT,
		/// <summary>
		/// Value 12 has no member; counting resumes at 13 and goes up by one from here.
		/// </summary>
		ET_RECOVER_RATE = 13,
		ET_REBORN,
		ET_REMOVE_POISON,
		ET_REMOVE_PALSY,
		ET_REMOVE_SLEEP,
		ET_REMOVE_CHAOS,
		ET_REMOVE_SILENCE,
		ET_REMOVE_SLOW_DOWN,
		ET_REMOVE_WEAK,
		ET_REMOVE_ALL_NEGATIVE_STATUS,
		/// <summary>
		/// Rate and flat stat changes pair up: each member from ET_CHG_HP_RATE (23) to
		/// ET_CHG_WEAK_RESIST_RATE (39) is 17 below its flat twin, for example ET_CHG_HP is 40.
		/// </summary>
		ET_CHG_HP_RATE,
		ET_CHG_STR_RATE,
		ET_CHG_INT_RATE,
		ET_CHG_AGI_RATE,
		ET_CHG_SKILL_PENETRATE_RATE,
		ET_CHG_ARMOR_BREAK_RATE,
		ET_CHG_CRI_RATE,
		ET_CHG_DODGE_RATE,
		ET_CHG_CRI_RESIST_RATE,
		ET_CHG_HIT_RATE,
		ET_CHG_POISON_RESIST_RATE,
		ET_CHG_PARALYSIS_RESIST_RATE,
		ET_CHG_SLEEP_RESIST_RATE,
		ET_CHG_CHAOS_RESIST_RATE,
		ET_CHG_SILENCE_RESIST_RATE,
		ET_CHG_SLOW_RESIST_RATE,
		ET_CHG_WEAK_RESIST_RATE,
		ET_CHG_HP,
		ET_CHG_STR,
		ET_CHG_INT,
		ET_CHG_AGI,
		ET_CHG_SKILL_PENETRATE,
		ET_CHG_ARMOR_BREAK,
		ET_CHG_CRI,
		ET_CHG_DODGE,
		ET_CHG_CRI_RESIST,
		ET_CHG_HIT,
		ET_CHG_POISON_RESIST,
		ET_CHG_PARALYSIS_RESIST,
		ET_CHG_SLEEP_RESIST,
		ET_CHG_CHAOS_RESIST,
		ET_CHG_SILENCE_RESIST,
		ET_CHG_SLOW_RESIST,
		ET_CHG_WEAK_RESIST,
		/// <summary>
		/// From here the pairs are closer together: ET_CHG_AC_RATE is 57 and ET_CHG_AC is 59.
		/// </summary>
		ET_CHG_AC_RATE,
		ET_CHG_MR_RATE,
		ET_CHG_AC,
		ET_CHG_MR,
		ET_CHG_MP_RATE,
		ET_CHG_MP,
		ET_PROTECT,
		/// <summary>
		/// ET_PROTECT is 63, and 64 to 67 have no member.
		/// </summary>
		ET_PROFICIENCY = 68
	}

	/// <summary>
	/// Same members and values as the global ItemEffectType.
	/// </summary>
	public enum eItemEffectType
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

	public enum eJumpRewardType
	{
		JRT_MONEY,
		JRT_EXP,
		JRT_CARD
	}

	public enum eRoleActionCommands
	{
		RAC_ATTACK,
		RAC_USE_SKILL,
		RAC_DEFENCE,
		RAC_USE_ITEM,
		RAC_USE_MERCENARY_SKILL,
		RAC_STANDBY,
		/// <summary>
		/// RAC_MAX is 6, the count of commands declared above it.
		/// </summary>
		RAC_MAX
	}
}
