/// <summary>
/// Stage tag kinds as QuestStageTag.Kind holds them (StageTagTab Kind); STORY tags make the story
/// chapters.
/// </summary>
public static class QuestStageKind
{
	public const QuestPageType STORY = QuestPageType.Story;
}
