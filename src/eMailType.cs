/// <summary>
/// Five mail kinds numbered 0 to 4; MT_NORMAL is the default.
/// </summary>
public enum eMailType
{
	MT_NORMAL,
	MT_QUEST_CLEAR_PRESENT,
	MT_PERFECT_QUEST_CLEAR_PRESENT,
	MT_SMALL_MONTH_CARD,
	MT_BIG_MONTH_CARD
}
