/// <summary>
/// Skill target count: one target (0) or all targets (1).
/// </summary>
public enum SkillAmountType
{
	SAT_TARGET_TO_ONE,
	SAT_TARGET_TO_ALL
}
