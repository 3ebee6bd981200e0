/// <summary>
/// Effect ids that the battle compares with EffectData.EffectID; the same numbers as
/// BattlePlayCommonDefine.eEffectType.
/// </summary>
public static class EffectIDDefine
{
	public const int NONE = 0;
	public const int POSION = 1;
	public const int PALSY = 2;
	public const int SLEEP = 3;
	public const int CHAOS = 4;
	public const int RECOVER = 9;
	public const int NORMAL_HURT = 11;
	public const int RECOVER_RATE = 13;
}
