/// <summary>
/// Skill table kind: passitive is 0, active is 1.
/// </summary>
public enum SkillTableType
{
	passitive,
	active
}
