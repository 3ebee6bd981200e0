/// <summary>
/// Currency that a shop price is paid in (ShopInfoData.MoneyKind), numbered as CurrencyKind.
/// </summary>
public enum MoneyKind
{
	GameCoin,
	StoreCoin,
	PirateCoin
}
