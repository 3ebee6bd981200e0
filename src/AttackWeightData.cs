/// <summary>
/// An AI pattern's choices at one HP level: the skill slot of the boss skill, the tickets for a
/// normal attack against a skill, and the tickets and cooldown of each skill slot.
/// </summary>
public class AttackWeightData
{
	public int m_MasterSkillPos;
	public int m_NormalAttackWeight;
	public int m_SkillAttackWeight;
	public SubSkillWeightData[] m_SubSkillWeightDatas;
}
