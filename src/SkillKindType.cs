/// <summary>
/// Four skill kinds numbered 0 to 3: body, magic, support and debuff.
/// </summary>
public enum SkillKindType
{
	SKT_BODY_SKILL,
	SKT_MAGIC_SKILL,
	SKT_SUPPORT_SKILL,
	SKT_DEBUFF_SKILL
}
