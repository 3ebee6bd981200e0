using BattlePlayCommonDefine;

/// <summary>
/// Item rules for battle and map play, the item counterpart of RoleSkillEffectMgr: which role an
/// item can be used on, and which item removes a bad status.
/// </summary>
public class ItemEffectMgr
{
	private static ItemEffectMgr _instance;

	public static ItemEffectMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ItemEffectMgr();
			}
			return _instance;
		}
	}

	/// <summary>
	/// An item targets a role only when it would do something to it: revival a dead role,
	/// recovery a living role short of HP or MP, a cure a living role that has the status.
	/// </summary>
	public bool RoleCanBeItemTarget(RoleData data, ItemInfoTabData itemInfo)
	{
		if (data == null || itemInfo == null)
		{
			return false;
		}
		eItemEffectType type = (eItemEffectType)itemInfo.Function;
		if (type == eItemEffectType.IET_REBORN)
		{
			return data.HP <= 0;
		}
		if (data.HP <= 0)
		{
			return false;
		}
		switch (type)
		{
		case eItemEffectType.IET_RECOVER_HP_RATE:
			return data.HP < data.MaxHP;
		case eItemEffectType.IET_RECOVER_MP_RATE:
			return data.MP < data.MaxMP;
		case eItemEffectType.IET_REMOVE_POISON:
			return data.EffectExists(eEffectType.ET_POISON);
		case eItemEffectType.IET_REMOVE_PALSY:
			return data.EffectExists(eEffectType.ET_PALSY);
		case eItemEffectType.IET_REMOVE_SLEEP:
			return data.EffectExists(eEffectType.ET_SLEEP);
		case eItemEffectType.IET_REMOVE_CHAOS:
			return data.EffectExists(eEffectType.ET_CHAOS);
		case eItemEffectType.IET_REMOVE_SILENCE:
			return data.EffectExists(eEffectType.ET_SILENCE);
		case eItemEffectType.IET_REMOVE_SLOW_DOWN:
			return data.EffectExists(eEffectType.ET_SLOW_DOWN);
		case eItemEffectType.IET_REMOVE_WEAK:
			return data.EffectExists(eEffectType.ET_WEAK);
		case eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS:
			return data.HasBadStatus();
		}
		return false;
	}

	/// <summary>
	/// The item kind for a removal effect (ET_REMOVE_POISON gives IET_REMOVE_POISON); any other
	/// bad effect, such as a lowered stat, only the remove-all item takes away.
	/// </summary>
	public eItemEffectType GetNeedToRemoveBadEffectItemType(eEffectType removeEffectType)
	{
		switch (removeEffectType)
		{
		case eEffectType.ET_REMOVE_POISON:
			return eItemEffectType.IET_REMOVE_POISON;
		case eEffectType.ET_REMOVE_PALSY:
			return eItemEffectType.IET_REMOVE_PALSY;
		case eEffectType.ET_REMOVE_SLEEP:
			return eItemEffectType.IET_REMOVE_SLEEP;
		case eEffectType.ET_REMOVE_CHAOS:
			return eItemEffectType.IET_REMOVE_CHAOS;
		case eEffectType.ET_REMOVE_SILENCE:
			return eItemEffectType.IET_REMOVE_SILENCE;
		case eEffectType.ET_REMOVE_SLOW_DOWN:
			return eItemEffectType.IET_REMOVE_SLOW_DOWN;
		case eEffectType.ET_REMOVE_WEAK:
			return eItemEffectType.IET_REMOVE_WEAK;
		}
		return eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS;
	}
}
