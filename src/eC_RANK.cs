/// <summary>
/// Card and equipment star ranks; the values are the byte ranks of the tables, 1 to 6.
/// </summary>
public enum eC_RANK
{
	GR_STAR1 = 1,
	GR_STAR2,
	GR_STAR3,
	GR_STAR4,
	GR_STAR5,
	GR_STAR6
}
