/// <summary>
/// Tutorial chapters that run apart from the main sequence while the player's ignoreNewbieSteps
/// still lists them. The values are eNewbieChapter's.
/// </summary>
public enum NewbieChapterKind
{
	PVP = 26
}
