/// <summary>
/// NULL is 0 and the default value; the four named sale kinds run from 1 to 4.
/// </summary>
public enum RecommendSaleType
{
	NULL,
	SALE_ITEM,
	SALE_HERO,
	TEACH_EXP,
	FriendshipSupport
}
