/// <summary>
/// Story event kinds start at 1: Display is 1, Shake is 2, and 0 has no member.
/// </summary>
public enum StoryEventKind
{
	Display = 1,
	Shake
}
