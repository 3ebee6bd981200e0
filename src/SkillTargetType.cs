/// <summary>
/// Partner 0 and enemy 1, the same values as eActionTargetType's AT_PARTNER and AT_ENEMY.
/// </summary>
public enum SkillTargetType
{
	STT_TO_PARTNER,
	STT_TO_ENEMY
}
