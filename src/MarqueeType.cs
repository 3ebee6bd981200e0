/// <summary>
/// Marquee kinds start at 1, so 0 matches no member.
/// </summary>
public enum MarqueeType
{
	Announcement = 1,
	GetCard,
	CardRankUp,
	EquipRankUp,
	ContestRank10
}
