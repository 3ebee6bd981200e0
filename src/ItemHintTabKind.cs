/// <summary>
/// Three tabs numbered 0 to 2: intro, friendship and fragment stage.
/// </summary>
public enum ItemHintTabKind
{
	Intro,
	Friendship,
	FragmentStage
}
