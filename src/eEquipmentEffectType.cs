/// <summary>
/// EquipmentData.EffectKind: the stat an equipment raises, numbered as the effect texts and
/// sprites of CardDataController.GetEffectStr and GetEffectSpriteName.
/// </summary>
public enum eEquipmentEffectType
{
	EET_SKILL_PENETRATE = 1,
	EET_ARMOR_BREAK,
	EET_CRI,
	EET_DODGE,
	EET_CRI_RES,
	EET_HIT,
	EET_POISON_RES,
	EET_PARALYSIS_RES,
	EET_SLEEP_RES,
	EET_CHAOS_RES,
	EET_SILENCE_RES,
	EET_SLOW_RES,
	EET_WEAK_RES,
	EET_AGI,
	EET_STR,
	EET_HP,
	EET_INT,
	EET_AC,
	EET_MR,
	EET_MP
}
