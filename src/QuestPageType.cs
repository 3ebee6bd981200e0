/// <summary>
/// Four quest page kinds, from Story at 0 to Explore at 3.
/// </summary>
public enum QuestPageType
{
	Story,
	Activity,
	Special,
	Explore
}
