/// <summary>
/// Three shop currencies: game coin 0, store coin 1, pirate coin 2.
/// </summary>
public enum eShopCoinType
{
	GameCoin,
	StoreCoin,
	PirateCoin
}
