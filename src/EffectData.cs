/// <summary>
/// One effect of a skill (SkillDataTab effectDatas): its id and up to four values, each growing
/// by its LvUpValues entry per skill level (an enemy's skills are at level 0).
/// </summary>
public class EffectData
{
	public int EffectID;
	public float[] Values;
	public float[] LvUpValues;

	/// <summary>
	/// Value idx at skill level skillLv; a value the row does not give is 0.
	/// </summary>
	public float getEffectValue(int idx, int skillLv)
	{
		float value = 0f;
		if (Values != null && idx < Values.Length)
		{
			value = Values[idx];
		}
		if (LvUpValues != null && idx < LvUpValues.Length)
		{
			value += LvUpValues[idx] * skillLv;
		}
		return value;
	}
}
