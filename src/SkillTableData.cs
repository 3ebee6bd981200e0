/// <summary>
/// SkillDataTab row; ID is copied from the table key.
/// </summary>
public class SkillTableData
{
	public int ID;
	public string Name;
	public string Intro;					// 설명, "{0}" takes the skill intensity
	public string SkillText;				// 전투 중 설명, "{0}" takes the skill intensity
	public string Icon;
	public SkillTableType SkillType;
	public SkillKindType SkillKind;
	public SkillTargetType Target;
	public SkillAmountType Amount;
	public int MPCost;
	/// <summary>
	/// 1 is close range: the role moves to the target before attacking.
	/// </summary>
	public int MoveType;
	public bool Cutin;
	public string SkillRdyAction;			// Animator state before the attack
	public string SkillAtkAciton;			// Animator state of the attack
	/// <summary>
	/// 1 to 4 pair with poison, weak, slow-down and paralysis.
	/// </summary>
	public byte Property;
	public byte AgainstType;				// job that takes more damage
	public int AgainstTypeIntensity;		// 1 to 4: 1.25 to 2 times
	public EffectData[] effectDatas;
}
