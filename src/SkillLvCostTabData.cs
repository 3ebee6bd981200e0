/// <summary>
/// SkillLevelCostTab row: the cost of each skill level of a group, level 1 at index 0.
/// </summary>
public class SkillLvCostTabData
{
	public int GroupID;
	public int[] Cost;
}
