/// <summary>
/// Eight item categories numbered 0 to 7; Prop is 0 and the default.
/// </summary>
public enum ItemType
{
	Prop,
	Equipment,
	LuckyBag,
	Gift,
	Fragment,
	Other,
	SkillBook,
	Key
}
