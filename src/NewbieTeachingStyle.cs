/// <summary>
/// Nine tutorial display styles numbered 0 to 8; Dialogue, at 0, is the default.
/// </summary>
public enum NewbieTeachingStyle
{
	Dialogue,
	TakeName,
	DialogueWithoutMask,
	DialogueFinger,
	DialogueWithoutFinger,
	AllClose,
	BattleSceneSpMask,
	CardDetailJobIcon,
	ExploreButtonMask
}
