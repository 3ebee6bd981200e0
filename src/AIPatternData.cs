/// <summary>
/// AIPatternTab row: one AttackWeightData for each HP level, the HP level thresholds in rising
/// order, and the rounds between boss skills.
/// </summary>
public class AIPatternData
{
	public int m_MasterSkillCDRound;
	public float[] m_HPLevelRate;
	public AttackWeightData[] m_AttackWeightDatas;
}
