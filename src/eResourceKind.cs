/// <summary>
/// LimitedSaleSubData.CoinType below RK_ITEM is a currency, numbered as CurrencyKind; any other
/// value is the item id paid.
/// </summary>
public enum eResourceKind
{
	RK_GOLD,
	RK_STONE,
	RK_PIRATECOIN,
	RK_ITEM
}
