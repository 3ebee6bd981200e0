/// <summary>
/// Story event targets start at 1, from Character at 1 to Effect at 4.
/// </summary>
public enum StoryEventTarget
{
	Character = 1,
	Background,
	Item,
	Effect
}
