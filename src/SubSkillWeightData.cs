/// <summary>
/// One skill slot's tickets in the AI's skill lottery, and the rounds it rests after use.
/// </summary>
public class SubSkillWeightData
{
	public int m_SkillWeight;
	public int m_SkillCDRound;
}
